/*
 * Tracks mouse sync state through three flags and forwards each button choice to the main window's
 * view model as SUSPEND, STARTED or STOPPED. Suspend and continue swap MouseSyncSuspend and
 * MouseSyncContinue, and stop restores all three flags to their field defaults. DevMainWnd and its
 * view model are reached through null-conditional calls, so with no window only the flags change.
 */
using EvlaZo.ViewModel;

namespace EvlaZo.View.PopupView
{
    public class MouseSyncStateViewModel:ViewModelBase
    {
        public DevicesMainWindow DevMainWnd { get; set; }

        private bool _mouseSyncStop = true;

        public bool MouseSyncStop
        {
            get => _mouseSyncStop;
            set
            {
                _mouseSyncStop = value;
                OnPropertyChanged("");
            }
        }

        private bool _mouseSyncSuspend = true;

        public bool MouseSyncSuspend
        {
            get => _mouseSyncSuspend;
            set
            {
                _mouseSyncSuspend = value;
                OnPropertyChanged("");
            }
        }

        private bool _mouseSyncContinue = false;

        public bool MouseSyncContinue
        {
            get => _mouseSyncContinue;
            set
            {
                _mouseSyncContinue = value;
                OnPropertyChanged("");
            }
        }

        #region 鼠标同步暂停
        /// <summary>
        /// After suspending, only continue applies: Continue becomes true and Suspend false, the
        /// reverse of the continue command.
        /// </summary>
        public RelayCommand MouseSyncSuspendCommand => new RelayCommand(e =>
        {
            MouseSyncContinue = true;
            MouseSyncSuspend = false;
            DevMainWnd?.DevicesMainWindowVM?.ChangeMouseSyncStatus(Common.Constants.MOUSE_SYNC_STATE.SUSPEND);
        });

        #endregion

        #region 鼠标同步继续
        /// <summary>
        /// 鼠标同步继续按钮
        /// </summary>
        public RelayCommand MouseSyncContinueCommand => new RelayCommand(e =>
        {
            MouseSyncSuspend = true;
            MouseSyncContinue = false;
            DevMainWnd?.DevicesMainWindowVM?.ChangeMouseSyncStatus(Common.Constants.MOUSE_SYNC_STATE.STARTED);
        });

        #endregion

        #region 鼠标同步停止
        public RelayCommand MouseSyncStopCommand => new RelayCommand(e =>
        {
            // The flags are reset before the main window is told, so they are already back to the
            // defaults when ChangeMouseSyncStatus runs.
            ResetMouseSyncBtnsState();
            DevMainWnd?.DevicesMainWindowVM?.ChangeMouseSyncStatus(Common.Constants.MOUSE_SYNC_STATE.STOPPED);
        });
        #endregion

        /// <summary>
        /// 重置所有的按钮状态
        /// </summary>
        public void ResetMouseSyncBtnsState()
        {
            // Restores the field defaults: Suspend and Stop true, Continue false. Nothing in this
            // class ever sets MouseSyncStop to false.
            MouseSyncSuspend = true;
            MouseSyncStop = true;
            MouseSyncContinue = false;
        }
    }
}
