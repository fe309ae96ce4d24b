/*
 * Checks LimitedConcurrencyLevelTaskScheduler at level 1, used through a TaskFactory. Tasks run in
 * start order and never overlap. A faulted task leaves later tasks running. A level below one is
 * refused.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvlaZo.Concurrent;
using Xunit;

namespace EvlaZo.Tests.Device
{
    /// <summary>
    /// The device window queues file transfers on a TaskFactory over a scheduler of level 1
    /// (DevicesMainWindow.PublishTransferTask): transfers run one at a time, in order.
    /// </summary>
    public class FileTransferQueueTests
    {
        [Fact]
        public void TransfersRunOneAfterAnotherInOrder()
        {
            var queue = new TaskFactory(new LimitedConcurrencyLevelTaskScheduler(1));
            var order = new List<int>();
            int running = 0, overlap = 0;
            var tasks = new List<Task>();
            for (int i = 0; i < 6; i++)
            {
                int n = i;
                tasks.Add(queue.StartNew(() =>
                {
                    // running counts the bodies in progress. A value above 1 after the increment
                    // means two bodies ran at once; overlap records that, and the test requires
                    // overlap to stay 0.
                    if (Interlocked.Increment(ref running) > 1) Interlocked.Increment(ref overlap);
                    // The 20 ms sleep widens the window in which an overlap would be caught.
                    Thread.Sleep(20);
                    lock (order) order.Add(n);
                    Interlocked.Decrement(ref running);
                }));
            }
            Assert.True(Task.WaitAll(tasks.ToArray(), 10000));
            Assert.Equal(0, overlap);
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, order);
        }

        [Fact]
        public void AFailedTransferDoesNotStopTheNext()
        {
            var queue = new TaskFactory(new LimitedConcurrencyLevelTaskScheduler(1));
            // The exception stays in the faulted task; the next task still runs and sets ran.
            var failed = queue.StartNew(() => throw new InvalidOperationException("device gone"));
            bool ran = false;
            var next = queue.StartNew(() => ran = true);
            Assert.True(next.Wait(5000));
            Assert.True(ran);
            Assert.True(failed.IsFaulted);
        }

        [Fact]
        public void LevelBelowOneIsRefused()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new LimitedConcurrencyLevelTaskScheduler(0));
        }
    }
}
