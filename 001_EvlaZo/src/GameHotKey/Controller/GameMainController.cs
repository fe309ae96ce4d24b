/*
 * Groups the receivers and controllers used with one device window and exposes its mirror and
 * phone sizes. Each size property reads the window's DevModel on every access, so it follows that
 * model's current values. Clear and Dispose are empty, so neither releases the controllers and
 * receivers held here.
 */
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.Receiver;
using EvlaZo.Interface;

namespace EvlaZo.GameHotKey.Controller
{
    /// <summary>
    /// 辅助键总控制器
    /// </summary>
    public class GameMainController : IClearAndDisposable
    {
        public DevicesMainWindow DevMainWnd { get; private set; }

        public GameAimReceiver GameAimReceiver { get; set; }

        public GamePointReceiver GamePointReceiver { get; set; }

        public GameConnectorController GameConnectorCtl { get; set; }

        public GameDirectionController GameDirectionCtl { get; set; }

        public int MirrorWidth
        {
            get
            {
                return DevMainWnd.DevViewModel.DevModel.PicWidth;
            }
        }

        public int MirrorHight
        {
            get
            {
                return DevMainWnd.DevViewModel.DevModel.PicHeight;
            }
        }

        public int MobileWidth
        {
            get
            {
                return DevMainWnd.DevViewModel.DevModel.DevWidth;
            }
        }

        public int MobileHeight
        {
            get
            {
                return DevMainWnd.DevViewModel.DevModel.DevHeight;
            }
        }

        public int MobileWidth2Half
        {
            get
            {
                // Integer division: a width of 1081 gives 540.
                return DevMainWnd.DevViewModel.DevModel.DevWidth/2;
            }
        }

        public GameMainController(DevicesMainWindow devMainWnd)
        {
            // Only the window is set here; the receivers and controllers are assigned through
            // their public setters.
            DevMainWnd = devMainWnd;
        }

 

        public void Clear()
        {
        }

        public void Dispose()
        {
        }
    }
}
