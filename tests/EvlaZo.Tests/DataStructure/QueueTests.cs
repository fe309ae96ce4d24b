/*
 * Checks InsertAutoExecutionQueue in two ways. Items added with InsertEnQueue are handled ahead of
 * BaseEnQueue items that are already waiting. An item whose handler throws does not stop the item
 * after it. Item takes its Name from the first enqueued value through Update.
 */
using System.Collections.Generic;
using System.Threading;
using EvlaZo.DataStructure.Queue;
using Xunit;

namespace EvlaZo.Tests.DataStructure
{
    public class QueueTests
    {
        public class Item : IInsertAutoExecutionItem
        {
            public string Name;
            public Item(string name) { }
            public void Update(params object[] parameters) { Name = (string)parameters[0]; }
        }

        private class RecordingQueue : InsertAutoExecutionQueue<Item>
        {
            public readonly List<string> Handled = new List<string>();
            /// <summary>
            /// Gate holds HandleQueues until the test opens it. Started tells the test that a
            /// handler has begun, so the later enqueues land while one item is still in progress.
            /// </summary>
            public readonly ManualResetEventSlim Gate = new ManualResetEventSlim(false);
            public readonly ManualResetEventSlim Started = new ManualResetEventSlim(false);
            public readonly CountdownEvent Done;
            public RecordingQueue(int count) { Done = new CountdownEvent(count); }
            public override bool IsPause => false;
            public override void HandleQueues(Item t)
            {
                Started.Set();
                Gate.Wait(5000);
                lock (Handled) Handled.Add(t.Name);
                Done.Signal();
            }
        }

        [Fact]
        public void InsertedItemsRunBeforeQueuedBaseItems()
        {
            var queue = new RecordingQueue(4);
            queue.Register();
            queue.BaseEnQueue("first");
            Assert.True(queue.Started.Wait(5000)); // the worker now holds "first" behind the gate
            // While "first" is held, one base item and two inserts queue up. The expected order
            // first, insert1, insert2, base shows that the inserts jump ahead of the waiting base
            // item and keep their own order.
            queue.BaseEnQueue("base");
            queue.InsertEnQueue("insert1");
            queue.InsertEnQueue("insert2");
            queue.Gate.Set();
            Assert.True(queue.Done.Wait(5000));
            Assert.Equal(new[] { "first", "insert1", "insert2", "base" }, queue.Handled);
            queue.Dispose();
        }

        private class FailingQueue : InsertAutoExecutionQueue<Item>
        {
            public readonly CountdownEvent Done = new CountdownEvent(1);
            public override bool IsPause => false;
            public override void HandleQueues(Item t)
            {
                // Done counts only "good", so the wait succeeds only if handling goes on after the
                // exception thrown for "bad".
                if (t.Name == "bad") throw new System.InvalidOperationException();
                Done.Signal();
            }
        }

        [Fact]
        public void ItemAfterAFailingItemIsStillHandled()
        {
            var queue = new FailingQueue();
            queue.Register();
            queue.BaseEnQueue("bad");
            queue.BaseEnQueue("good");
            Assert.True(queue.Done.Wait(5000));
            queue.Dispose();
        }
    }
}
