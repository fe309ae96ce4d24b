/*
 * Checks that GameDirectionModel, GameSlideAttackModel, GameAimModel and GameHotKeyReceiverModel
 * come out of an InsertAutoExecutionQueue with the values they were enqueued with. Sink registers
 * itself in its constructor and turns each handled model into a string with the given function. It
 * passes that string to the test through a BlockingCollection, which Next takes from with a 5 s
 * limit.
 */
using System.Collections.Concurrent;
using System.Drawing;
using System.Threading;
using EvlaZo.DataStructure.Queue;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.Model;
using Xunit;

namespace EvlaZo.Tests.GameHotKey
{
    /// <summary>
    /// The game message models go through the pooled queue the controllers and receivers derive
    /// from: each is built or refilled from the values a caller enqueues.
    /// </summary>
    public class GameModelQueueTests
    {
        private class Sink<T> : InsertAutoExecutionQueue<T> where T : IInsertAutoExecutionItem
        {
            /// <summary>
            /// The handler adds from wherever the queue runs it, while the test blocks in Next
            /// until an entry arrives.
            /// </summary>
            public readonly BlockingCollection<string> Seen = new BlockingCollection<string>();
            private readonly System.Func<T, string> _show;

            public Sink(System.Func<T, string> show)
            {
                _show = show;
                Register();
            }

            public override bool IsPause => false;

            public override void HandleQueues(T t)
            {
                Seen.Add(_show(t));
            }

            public string Next()
            {
                Assert.True(Seen.TryTake(out var s, 5000));
                return s;
            }
        }

        [Fact]
        public void DirectionStepsKeepTheirKeysAndNullValues()
        {
            // A null SParam is shown as "null" so that the assertion can tell it apart from an
            // empty value.
            var q = new Sink<GameDirectionModel>(t => $"{t.Type}|{t.MParam}|{t.SParam ?? "null"}");
            q.BaseEnQueue(GameDirectionTypes.DCN_PRESS, "87&", null);
            Assert.Equal("DCN_PRESS|87&|null", q.Next());
            // The handled model goes back to the pool and is refilled by the next step.
            Thread.Sleep(50);
            // Every field of this step differs from the first, including SParam 3 after null, so a
            // refilled model that kept old values would fail the check.
            q.BaseEnQueue(GameDirectionTypes.DCN_RESET, "87&65&", 3);
            Assert.Equal("DCN_RESET|87&65&|3", q.Next());
            q.Dispose();
        }

        [Fact]
        public void SlideAttackIsQueuedAsACopyOfTheCachedStep()
        {
            var q = new Sink<GameSlideAttackModel>(t => $"{t.Type}|{t.StartPos.X},{t.StartPos.Y}|{t.EndPos.X},{t.EndPos.Y}");
            var cached = new GameSlideAttackModel { Type = GameSlideAttackTypes.SLIDE, StartPos = new Point(100, 200), EndPos = new Point(100, 124) };
            q.BaseEnQueue(cached);
            // Changing the cached model after the enqueue does not reach the handled model. The
            // sink still sees EndPos (100,124), so the queue holds its own copy.
            cached.EndPos = Point.Empty;
            Assert.Equal("SLIDE|100,200|100,124", q.Next());
            q.Dispose();
        }

        [Fact]
        public void AimAndKeyStepsCarryTheirFields()
        {
            var aim = new Sink<GameAimModel>(t => $"{t.GameAimTypes}|{t.MoveX},{t.MoveY}|{t.IsAimResetCheckTime}|{t.GameMouseTypes}");
            // The values go in as type, MoveX, MoveY, IsAimResetCheckTime and GameMouseTypes, as
            // the expected string shows.
            aim.BaseEnQueue(GameAimTypes.AIM_MOVE, 5, -3, false, GameAimSendTypes.SIMULATOR);
            Assert.Equal("AIM_MOVE|5,-3|False|SIMULATOR", aim.Next());
            aim.Dispose();

            var keys = new Sink<GameHotKeyReceiverModel>(t => $"{t.KeyCode}|{t.HotKeyHandleType}");
            // The key code passes through as text, "87&", and the handle type keeps its enum name.
            keys.BaseEnQueue("87&", GameHotKeyReceiverTypes.Pressed);
            Assert.Equal("87&|Pressed", keys.Next());
            keys.Dispose();
        }
    }
}
