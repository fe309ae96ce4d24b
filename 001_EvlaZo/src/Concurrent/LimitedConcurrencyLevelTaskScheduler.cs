/*
 * Holds queued tasks in one linked list, locked on itself, and counts the thread-pool work items
 * that drain it. QueueTask appends a task and starts a new drain loop only while fewer loops than
 * the limit are running. Each loop takes tasks from the front until the list is empty, then lowers
 * the count and exits. Inline execution first takes the task out of the same list, so a waiting
 * loop does not pick it up as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace EvlaZo.Concurrent
{
    /// <summary>
    /// Runs the tasks handed to it on the thread pool, at most maxDegreeOfParallelism at a time,
    /// in the order they were queued. With 1 the tasks run one after another.
    /// </summary>
    public class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
    {
        private readonly LinkedList<Task> _tasks = new LinkedList<Task>();
        private readonly int _maxDegreeOfParallelism;
        /// <summary>
        /// Number of drain loops now running. It is read and changed only under the _tasks lock and
        /// never exceeds _maxDegreeOfParallelism.
        /// </summary>
        private int _runningWorkers = 0;

        /// <summary>
        /// One flag per thread, set only while a pool thread is inside RunQueuedTasks;
        /// TryExecuteTaskInline reads it to refuse inline runs on other threads.
        /// </summary>
        [ThreadStatic]
        private static bool _currentThreadIsWorker;

        public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
        {
            if (maxDegreeOfParallelism < 1) throw new ArgumentOutOfRangeException(nameof(maxDegreeOfParallelism));
            _maxDegreeOfParallelism = maxDegreeOfParallelism;
        }

        public sealed override int MaximumConcurrencyLevel => _maxDegreeOfParallelism;

        protected sealed override void QueueTask(Task task)
        {
            lock (_tasks)
            {
                _tasks.AddLast(task);
                // Example with a limit of 2: three tasks queued at once start two loops. The third
                // task is only appended, and whichever loop finishes first picks it up.
                if (_runningWorkers < _maxDegreeOfParallelism)
                {
                    _runningWorkers++;
                    ThreadPool.UnsafeQueueUserWorkItem(_ => RunQueuedTasks(), null);
                }
            }
        }

        private void RunQueuedTasks()
        {
            _currentThreadIsWorker = true;
            try
            {
                while (true)
                {
                    Task next;
                    lock (_tasks)
                    {
                        if (_tasks.Count == 0)
                        {
                            // The count drops under the same lock as the empty check. A task
                            // queued just after this either finds a free slot and starts a loop,
                            // or is seen by a loop still running.
                            _runningWorkers--;
                            return;
                        }
                        next = _tasks.First.Value;
                        _tasks.RemoveFirst();
                    }
                    TryExecuteTask(next);
                }
            }
            finally
            {
                _currentThreadIsWorker = false;
            }
        }

        /// <summary>
        /// A task may run inline only on one of this scheduler's own workers, so the limit holds.
        /// </summary>
        protected sealed override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            if (!_currentThreadIsWorker) return false;
            // A task that was queued must come out of the list first, or a loop would later run it
            // a second time.
            if (taskWasPreviouslyQueued && !TryDequeue(task)) return false;
            return TryExecuteTask(task);
        }

        protected sealed override bool TryDequeue(Task task)
        {
            lock (_tasks) return _tasks.Remove(task);
        }

        protected sealed override IEnumerable<Task> GetScheduledTasks()
        {
            lock (_tasks) return _tasks.ToArray();
        }
    }
}
