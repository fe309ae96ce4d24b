using System;
using System.Collections.Concurrent;
using System.Threading;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Smartkeys;
using OpenCvSharp;
using SkiaSharp;

namespace EvlaZo.GameHotKey.Tools
{
    /// <summary>
    /// Frames of the phone's screen for the smart keys and the macros: each call asks the device
    /// for a snapshot into a buffer and waits for the device's reply (ScreenShotUtil hands on the
    /// replies to the requests made here). Frames are only asked for while the screen is
    /// connected.
    /// </summary>
    public class ScreenInfoHandleTools
    {
        /// <summary>Snapshot ids of this class start here, apart from the screenshot tool's.</summary>
        private const int ID_BASE = 1 << 30;
        private const int WAIT_MS = 1000;
        private static int _lastId = ID_BASE;
        private static readonly ConcurrentDictionary<int, Pending> _pending = new ConcurrentDictionary<int, Pending>();

        private readonly DevicesMainWindow _mainFrame;
        private volatile bool _isScreenReady = true;

        private class Pending
        {
            public byte[] Buffer;
            public int Size = -1;
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim(false);
        }

        public int ScreenW { get; private set; }
        public int ScreenH { get; private set; }
        public int MirrorW => _mainFrame?.DevViewModel?.DevModel?.PicWidth ?? 0;
        public int MirrorH => _mainFrame?.DevViewModel?.DevModel?.PicHeight ?? 0;

        public ScreenInfoHandleTools(DevicesMainWindow mainFrame)
        {
            _mainFrame = mainFrame;
        }

        /// <summary>
        /// The device's reply to a snapshot: true when the id was one of this class's requests.
        /// </summary>
        public static bool OnSnapshot(int id, int size)
        {
            if (!_pending.TryRemove(id, out Pending p))
            {
                return false;
            }
            p.Size = size;
            p.Done.Set();
            return true;
        }

        /// <summary>The screen's state changed: frames are asked for only while it is connected.</summary>
        public void ScreenInfoHandleDeviceMsg(ScreenShotHandleMsg state, GameControlMode controlMode)
        {
            switch (state)
            {
                case ScreenShotHandleMsg.SCREEN_CONNECTION_SUCCESS:
                case ScreenShotHandleMsg.SCREEN_RESOLUTION_CHANGED:
                    _isScreenReady = true;
                    break;
                default:
                    _isScreenReady = false;
                    controlMode?.getControlMacro()?.ClearSmartKeyHandleToolsAndScreenInfoHandle();
                    break;
            }
        }

        /// <summary>The encoded frame, or null when none came.</summary>
        private byte[] Snapshot()
        {
            var manager = _mainFrame?.ConnectControlManager;
            int w = _mainFrame?.DevViewModel?.DevModel?.DevWidth ?? 0;
            int h = _mainFrame?.DevViewModel?.DevModel?.DevHeight ?? 0;
            if (!_isScreenReady || manager == null || w <= 0 || h <= 0)
            {
                return null;
            }
            uint size = (uint)(w * h * 4 + 10);
            var p = new Pending { Buffer = new byte[size] };
            int id = Interlocked.Increment(ref _lastId);
            _pending[id] = p;
            try
            {
                manager.SnapShotMobileScreen2Buffer(id, p.Buffer, size, 100, 0, 0, 0, 0);
                if (!p.Done.Wait(WAIT_MS) || p.Size <= 0)
                {
                    return null;
                }
                byte[] data = new byte[p.Size];
                Array.Copy(p.Buffer, data, p.Size);
                return data;
            }
            catch (Exception ex)
            {
                Log.SystemErr(string.Empty, GetType().Name, "", "Snapshot error: " + ex.Message);
                return null;
            }
            finally
            {
                _pending.TryRemove(id, out _);
            }
        }

        /// <summary>
        /// The phone's screen now, as a BGR image at the seeks' scale (a 480 short side, see
        /// SmartKeyHandleTools.ToSeekScale); null when no frame came.
        /// </summary>
        public Mat ScreenDataSwitchToMat()
        {
            byte[] data = Snapshot();
            if (data == null)
            {
                return null;
            }
            Mat mat = Cv2.ImDecode(data, ImreadModes.Color);
            if (mat.Empty())
            {
                mat.Dispose();
                return null;
            }
            mat = SmartKeyHandleTools.ToSeekScale(mat);
            ScreenW = mat.Width;
            ScreenH = mat.Height;
            return mat;
        }

        /// <summary>
        /// The phone's screen now in the mirror picture's size, in which the AI controller lays its
        /// grid and maps its hits; null when no frame came. ScreenW/ScreenH stay the seeks' frame
        /// size, which their hits are mapped from.
        /// </summary>
        public SKBitmap ScreenDataSwitchToSKBitmap()
        {
            byte[] data = Snapshot();
            SKBitmap bmp = data == null ? null : SKBitmap.Decode(data);
            if (bmp != null && MirrorW > 0 && MirrorH > 0 && (bmp.Width != MirrorW || bmp.Height != MirrorH))
            {
                SKBitmap mirror = bmp.Resize(bmp.Info.WithSize(MirrorW, MirrorH), new SKSamplingOptions(SKFilterMode.Linear));
                bmp.Dispose();
                bmp = mirror;
            }
            return bmp;
        }
    }
}
