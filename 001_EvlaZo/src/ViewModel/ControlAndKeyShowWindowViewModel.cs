/*
 * Keeps four bindable flags for the mouse sync buttons of the control and key window and runs
 * their three commands. Each command takes the ControlAndKeyShowWindow as its parameter. It first
 * flips the flags and then passes the new MOUSE_SYNC_STATE to the main window's
 * DevicesMainWindowVM. Suspend and Continue swap with each other, and Stop restores the starting
 * flags.
 */
using HandyControl.Controls;

namespace EvlaZo.ViewModel
{
    public class ControlAndKeyShowWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Starting values: Show false, Stop and Suspend true, Continue false.
        /// ResetMouseSyncBtnsState returns the last three to these values but leaves MouseSyncShow
        /// unchanged.
        /// </summary>
        private bool _mouseSyncShow = false;
        private bool _mouseSyncStop= true;
        private bool _mouseSyncSuspend = true;
        private bool _mouseSyncContinue = false;
        public bool MouseSyncShow
        {
            get
            {
                return _mouseSyncShow;
            }
            set
            {
                _mouseSyncShow = value;
                OnPropertyChanged("");
            }

        }
        public bool MouseSyncStop
        {
            get
            {
                return _mouseSyncStop;
            }
            set
            {
                _mouseSyncStop = value;
                OnPropertyChanged("");
            }

        }
        public bool MouseSyncSuspend
        {
            get
            {
                return _mouseSyncSuspend;
            }
            set
            {
                _mouseSyncSuspend = value;
                OnPropertyChanged("");
            }

        }
        public bool MouseSyncContinue
        {
            get
            {
                return _mouseSyncContinue;
            }
            set
            {
                _mouseSyncContinue = value;
                OnPropertyChanged("");
            }

        }
        public RelayCommand MouseSyncSuspendCommand { get; set; }
        public RelayCommand MouseSyncContinueCommand { get; set; }
        public RelayCommand MouseSyncStopCommand { get; set; }

        public ControlAndKeyShowWindowViewModel()
        {
            MouseSyncSuspendCommand = new RelayCommand(ExMouseSyncSuspendCommand);
            MouseSyncContinueCommand = new RelayCommand(ExMouseSyncContinueCommand);
            MouseSyncStopCommand = new RelayCommand(ExMouseSyncStopCommand);
        }
        /// <summary>
        /// Suspending sets Continue true and Suspend false, so only one of the pair is offered at a
        /// time. Nothing happens unless the parameter is the window.
        /// </summary>
        void ExMouseSyncSuspendCommand(object parm)
        {
            if (parm != null
                && parm is ControlAndKeyShowWindow curWindow)
            {
                MouseSyncContinue = true;
                MouseSyncSuspend = false;
                curWindow.mainForm.DevicesMainWindowVM.ChangeMouseSyncStatus(Common.Constants.MOUSE_SYNC_STATE.SUSPEND);
            }
        }
        /// <summary>
        /// The mirror of suspend: Suspend becomes true and Continue false, then the state sent is
        /// STARTED.
        /// </summary>
        void ExMouseSyncContinueCommand(object parm)
        {
            if (parm != null
                && parm is ControlAndKeyShowWindow curWindow)
            {
                MouseSyncSuspend = true;
                MouseSyncContinue = false;
                curWindow.mainForm.DevicesMainWindowVM.ChangeMouseSyncStatus(Common.Constants.MOUSE_SYNC_STATE.STARTED);
            }
        }
        /// <summary>
        /// Stop resets the flags before sending STOPPED, so the buttons are already back at their
        /// starting values when the main view model gets the change.
        /// </summary>
        void ExMouseSyncStopCommand(object parm)
        {
            if (parm != null
                && parm is ControlAndKeyShowWindow curWindow)
            {
                ResetMouseSyncBtnsState();
                curWindow.mainForm.DevicesMainWindowVM.ChangeMouseSyncStatus(Common.Constants.MOUSE_SYNC_STATE.STOPPED);
            }
        }
        /// <summary>
        /// Public, so it can be called outside the commands. Each of the three assignments raises
        /// its own notification.
        /// </summary>
        public void ResetMouseSyncBtnsState()
        {
            MouseSyncSuspend = true;
            MouseSyncStop = true;
            MouseSyncContinue = false;
        }
    }
}
