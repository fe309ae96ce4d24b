/*
 * Checks the handling order and the pause of CommonGenericQueue, and the item reuse of
 * InsertAutoExecutionQueuePools. The queue tests count handled items with a CountdownEvent. The
 * pool test counts PooledItem constructions through a static counter, which tells new items from
 * reused ones.
 */
using System.Collections.Generic;
using System.Threading;
using EvlaZo.DataStructure.Queue;
using Xunit;

namespace EvlaZo.Tests.DataStructure
{
    public class CommonQueueAndPoolTests
    {
        private class RecordingQueue : CommonGenericQueue<string>
        {
            public volatile bool Paused;
            public readonly List<string> Handled = new List<string>();
            public readonly CountdownEvent Done;
            public RecordingQueue(int count) { Done = new CountdownEvent(count); }
            /// <summary>
            /// IsPause reads the volatile flag, so the test can hold and release the queue from its
            /// own thread.
            /// </summary>
            public override bool IsPause => Paused;
            public override void HandleQueues(string t)
            {
                lock (Handled) Handled.Add(t);
                Done.Signal();
            }
        }

        [Fact]
        public void CommonQueueHandlesItemsInOrder()
        {
            var queue = new RecordingQueue(3);
            queue.BaseEnQueue("a");
            queue.BaseEnQueue("b");
            queue.BaseEnQueue("c");
            Assert.True(queue.Done.Wait(5000));
            Assert.Equal(new[] { "a", "b", "c" }, queue.Handled);
            queue.Dispose();
        }

        [Fact]
        public void CommonQueueHoldsItemsWhilePaused()
        {
            var queue = new RecordingQueue(1) { Paused = true };
            queue.BaseEnQueue("held");
            // The 300 ms sleep leaves time for a handled item to appear. The list is then read
            // under the same lock the handler adds under.
            Thread.Sleep(300);
            lock (queue.Handled) Assert.Empty(queue.Handled);
            queue.Paused = false;
            Assert.True(queue.Done.Wait(5000));
            Assert.Equal(new[] { "held" }, queue.Handled);
            queue.Dispose();
        }

        public class PooledItem : IInsertAutoExecutionItem
        {
            /// <summary>
            /// The counter is static and shared by every instance, so the test compares against the
            /// value it read at the start, not against zero.
            /// </summary>
            public static int Created;
            public object[] Values;
            public PooledItem(string a, int b) { Interlocked.Increment(ref Created); }
            /// <summary>
            /// Update receives the same values that GetTargetByPools was given, as the asserted
            /// Values show.
            /// </summary>
            public void Update(params object[] parameters) { Values = parameters; }
        }

        [Fact]
        public void PoolReusesTheLastReturnedItemWithNewValues()
        {
            var pool = new InsertAutoExecutionQueuePools<PooledItem>();
            int before = PooledItem.Created;
            var first = pool.GetTargetByPools("x", 1);
            var second = pool.GetTargetByPools("y", 2);
            Assert.Equal(before + 2, PooledItem.Created);
            Assert.Equal(new object[] { "x", 1 }, first.Values);

            pool.ReturnTargetInPool(first);
            pool.ReturnTargetInPool(second);
            // Items were returned as first, then second, and the next two gets yield second, then
            // first. So the pool gives back the most recently returned item, refilled with the new
            // values, and Created stays at before + 2.
            var reused = pool.GetTargetByPools("z", 3);
            Assert.Same(second, reused);
            Assert.Equal(new object[] { "z", 3 }, reused.Values);
            Assert.Same(first, pool.GetTargetByPools("w", 4));
            Assert.Equal(before + 2, PooledItem.Created);
        }
    }
}
