/*
 * Holds the image of each smart key under the key code of the finger that taps it, and searches
 * for those images on one background worker. initSmartMatcheElement loads the images,
 * initMacroImageSeek starts the worker, and each startImageSeek wakes it for one pass. clearAll
 * stops the worker and frees the images. A pass grabs the mirrored screen and looks for each image
 * at a similarity of 0.75. Each hit is scaled to phone coordinates and tapped there through the
 * point receiver.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using OpenCvSharp;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Enum;
using Point = System.Drawing.Point;

namespace EvlaZo.GameHotKey.Smartkeys
{
    /// <summary>
    /// 智能按键: the images of one smart key ("SmartKey,img[,key]") and the key whose finger
    /// taps each one. Each press of the smart key runs one search of the mirrored screen on the
    /// seek worker; every image found is tapped at its place on the phone.
    /// </summary>
    public class MacroSmartImageSeek
    {
        private const float SMART_KEY_SIM = 0.75f;
        private const int SMART_KEY_TAP_DELAY = 50;

        private readonly GameControlMode _controlMode;
        private AutoResetEvent _seekEvent;
        private CancellationTokenSource _cancel;

        /// <summary>
        /// Key code of the tapping finger, and the image it taps. Null until an image loads.
        /// </summary>
        public ConcurrentDictionary<string, Mat> KeyMatches { get; private set; }

        public MacroSmartImageSeek(GameControlMode controlMode)
        {
            _controlMode = controlMode;
        }

        /// <summary>
        /// An image that cannot be loaded is left out.
        /// </summary>
        public void initSmartMatcheElement(string imgName, string keyName)
        {
            Mat mat = _controlMode.getControlMacro().InitMacroControlForImageSeek(imgName);
            if (mat == null)
            {
                Log.SystemWarning(string.Empty, GetType().Name, "", "Smart key image not loaded... " + imgName);
                return;
            }
            // The map is created when the first image loads, so it stays null, and a pass does
            // nothing, if no image loads; a repeated key name replaces its image.
            if (KeyMatches == null)
            {
                KeyMatches = new ConcurrentDictionary<string, Mat>();
            }
            KeyMatches[keyName] = mat;
        }

        public void initMacroImageSeek()
        {
            // A worker is already running; clearAll sets this back to null so that a later call
            // can start a new one.
            if (_cancel != null)
            {
                return;
            }
            _seekEvent = new AutoResetEvent(false);
            _cancel = new CancellationTokenSource();
            var token = _cancel.Token;
            Task.Run(() =>
            {
                while (!token.IsCancellationRequested)
                {
                    // The auto-reset event runs one pass per wake; presses made during a pass
                    // leave it set only once, so together they add at most one more pass.
                    _seekEvent.WaitOne();
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    SeekOnce();
                }
            }, token);
        }

        public void startImageSeek()
        {
            // Before initMacroImageSeek the event is null, and the press is ignored.
            _seekEvent?.Set();
        }

        private void SeekOnce()
        {
            Mat srcMat = null;
            try
            {
                srcMat = _controlMode.ScreenInfoHandleTools.ScreenDataSwitchToMat();
                if (srcMat == null || KeyMatches == null)
                {
                    return;
                }
                foreach (var item in KeyMatches)
                {
                    string skipDesc = string.Empty;
                    Point pos = _controlMode.SmartKeyHandleTools.StartImageSeek(srcMat, item.Value, default(Rect), true, 8,
                        SMART_KEY_SIM, SmartMatchConstant.SMART_MATCH_METHOD, false, ref skipDesc);
                    // Point.Empty marks an image not found on this screen.
                    if (Point.Empty == pos)
                    {
                        continue;
                    }
                    int x = GameHotkeyConstant.SwitchImageToMobileLocation(_controlMode.MobileWidth, _controlMode.ScreenInfoHandleTools.ScreenW, pos.X);
                    int y = GameHotkeyConstant.SwitchImageToMobileLocation(_controlMode.MobileHeight, _controlMode.ScreenInfoHandleTools.ScreenH, pos.Y);
                    // Down, a 50 ms wait, then Release, which the point receiver sends at the same
                    // stored point, together form one tap.
                    _controlMode.GamePointReceiver.StartReceiver(item.Key, x, y, PointStateTypes.Down);
                    Thread.Sleep(SMART_KEY_TAP_DELAY);
                    _controlMode.GamePointReceiver.StartReceiver(item.Key, PointStateTypes.Release);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and dropped so the worker lives on to the next press.
                Log.SystemErr(string.Empty, GetType().Name, "", "Smart key image seek err... " + ex.Message);
            }
            finally
            {
                // The screen grab is made anew each pass and freed here; the key images are kept.
                srcMat?.Dispose();
            }
        }

        /// <summary>
        /// Stops the seek worker and frees the images.
        /// </summary>
        public void clearAll()
        {
            _cancel?.Cancel();
            // Waking the worker after cancelling lets it see the cancel and end instead of waiting
            // forever.
            _seekEvent?.Set();
            _cancel = null;
            if (KeyMatches != null)
            {
                foreach (var mat in KeyMatches.Values)
                {
                    mat?.Dispose();
                }
                KeyMatches.Clear();
            }
        }
    }
}
