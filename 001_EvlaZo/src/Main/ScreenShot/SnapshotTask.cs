/*
 * Holds one pending snapshot request, identified by Id and Type, with an optional byte buffer and
 * a creation timestamp. StartTimeout arms a one-shot three-second timer that reports the Id to a
 * caller-supplied callback. CancelTimeout disarms it, and Dispose both cancels the timer and drops
 * the buffer.
 */
using System;
using System.Threading;
using EvlaZo.Common;
using EvlaZo.Helper;

namespace EvlaZo.Main.ScreenShot
{
    public class SnapshotTask
    {
        private System.Threading.Timer _timeoutTimer;

        public int Id { get; }
        public int Type { get; }
        public byte[] Buffer { get; set; }
        public DevicesMainWindow MainWindow { get; }
        public DateTime CreatedAt { get; } = DateTime.Now;

        public SnapshotTask(int id, int type, DevicesMainWindow mainWin, byte[] buffer = null)
        {
            Id = id;
            Type = type;
            MainWindow = mainWin;
            Buffer = buffer;
        }

        public void StartTimeout(Action<int> onTimeout)
        {
            // Disposing any earlier timer leaves at most one timeout armed per task.
            _timeoutTimer?.Dispose();
            _timeoutTimer = new System.Threading.Timer(state =>
            {
                try
                {
                    // The callback runs on a thread-pool thread, and exceptions are caught here so
                    // that none escapes from the timer thread.
                    onTimeout?.Invoke(Id);
                }
                catch (Exception ex)
                {
                    Log.SystemErr(MainWindow?.DevViewModel?.DevModel?.DevSerial, typeof(ScreenShotUtil).Name, "", "Timeout callback error: " + ex.Message);
                }
            }, null, TimeSpan.FromSeconds(3), Timeout.InfiniteTimeSpan);
        }

        public void CancelTimeout()
        {
            // Dispose does not wait for a callback that has already started, so onTimeout can
            // still run once after this call.
            _timeoutTimer?.Dispose();
            _timeoutTimer = null;
        }

        public void ReleaseBuffer()
        {
            Buffer = null;
        }

        public void Dispose()
        {
            CancelTimeout();
            ReleaseBuffer();
        }
    }
}
