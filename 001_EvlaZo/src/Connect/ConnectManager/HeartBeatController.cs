using System;
using System.Threading;

namespace EvlaZo.Connect.ConnectManager
{
    /// <summary>
    /// Keeps a network connection alive: every interval it asks the phone for a heart beat
    /// (ctr_heartbeat_request); the reply (message 2404) sets SendStatus. After MaxMissed
    /// intervals without a reply it stops, clears IsRunHeartBeat (which lets the control
    /// disconnect message restart the service and reconnect) and calls the lost action.
    /// </summary>
    public class HeartBeatController : IDisposable
    {
        public const int MaxMissed = 3;

        private readonly Func<ConnectAPI> _api;
        private readonly int _intervalMs;
        private readonly Action _lost;
        private readonly object _lock = new object();
        private Timer _timer;
        private int _missed;

        public bool IsRunHeartBeat { get; private set; }

        /// <summary>
        /// Set when the phone answered since the last request.
        /// </summary>
        public volatile bool SendStatus;

        public HeartBeatController(Func<ConnectAPI> api, int intervalMs = 3000, Action lost = null)
        {
            _api = api;
            _intervalMs = intervalMs;
            _lost = lost;
        }

        public void StartSendHeartBeat()
        {
            lock (_lock)
            {
                if (IsRunHeartBeat) return;
                _missed = 0;
                SendStatus = true;
                IsRunHeartBeat = true;
                _timer = new Timer(Beat, null, 0, _intervalMs);
            }
        }

        public void StopSendHeartBeat()
        {
            lock (_lock)
            {
                IsRunHeartBeat = false;
                _timer?.Dispose();
                _timer = null;
            }
        }

        private void Beat(object state)
        {
            bool lost = false;
            lock (_lock)
            {
                if (!IsRunHeartBeat) return;
                _missed = SendStatus ? 0 : _missed + 1;
                if (_missed >= MaxMissed)
                {
                    Log.SystemErr("", GetType().Name, "", "Heart beat lost, " + _missed + " requests without a reply.");
                    IsRunHeartBeat = false;
                    _timer?.Dispose();
                    _timer = null;
                    lost = true;
                }
                else SendStatus = false;
            }
            if (lost) _lost?.Invoke();
            else _api()?.ctr_heartbeat_request();
        }

        public void Dispose()
        {
            StopSendHeartBeat();
        }
    }
}
