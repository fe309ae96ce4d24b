using System.Threading;
using EvlaZo.Connect.Enum;

namespace EvlaZo.Helper
{
    /// <summary>
    /// Waits for an answer that arrives on another thread: Start blocks until Stop hands in the
    /// result or the time runs out. One wait at a time.
    /// </summary>
    public class TimesOutHelper
    {
        private readonly object _lock = new object();
        private bool _stopped;
        private bool _waiting;
        private ConnectLockRetTypeEnum _result = ConnectLockRetTypeEnum.RET_TIME_OUT;

        /// <summary>
        /// Waits up to timeout seconds; gives the result Stop handed in (also when it came before
        /// the wait began), else RET_TIME_OUT.
        /// </summary>
        public ConnectLockRetTypeEnum Start(int timeout)
        {
            lock (_lock)
            {
                if (!_stopped)
                {
                    _waiting = true;
                    Monitor.Wait(_lock, timeout * 1000);
                    _waiting = false;
                }
                ConnectLockRetTypeEnum result = _stopped ? _result : ConnectLockRetTypeEnum.RET_TIME_OUT;
                _stopped = false;
                return result;
            }
        }

        public void Stop(ConnectLockRetTypeEnum result)
        {
            lock (_lock)
            {
                // An abort ends a wait under way; with none, it drops what was kept for the next
                // one, as the install check aborts before it asks.
                if (result == ConnectLockRetTypeEnum.RET_ABORT && !_waiting)
                {
                    _stopped = false;
                    return;
                }
                _stopped = true;
                _result = result;
                Monitor.PulseAll(_lock);
            }
        }
    }
}
