/*
 * Backs a floating button bar for a device window, exposing bindable visibility and orientation
 * values plus five commands that act on the attached DevicesMainWindow. Back, Home and Menu each
 * send a fixed key code through the window's connection manager, then end drag mode by hiding the
 * drag handle and clearing IsDragMove. Move toggles that drag state, and RefreshUI decides whether
 * the Exit and Move buttons show. DevMainWnd must be set before any command runs.
 */
using System.Windows;
using System.Windows.Controls;
using EvlaZo.Helper;
using EvlaZo.View.PopupView.Enum;
using EvlaZo.ViewModel;

namespace EvlaZo.View.PopupView
{
    public class FloatBtnViewModel : ViewModelBase
    {
        /// <summary>
        /// The Exit and Move buttons start hidden until RefreshUI picks a case that shows them.
        /// </summary>
        private Visibility _exitVisable = Visibility.Collapsed;
        public Visibility ExitVisable
        {
            get { return _exitVisable; }
            set { _exitVisable = value; OnPropertyChanged(); }
        }

        private Visibility _moveVisable = Visibility.Collapsed;
        public Visibility MoveVisable
        {
            get { return _moveVisable; }
            set { _moveVisable = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The buttons stack vertically by default, and change notification lets a bound panel
        /// re-lay them when this is switched.
        /// </summary>
        private Orientation _baseOrientation = Orientation.Vertical;
        public Orientation BaseOrientation
        {
            get { return _baseOrientation; }
            set { _baseOrientation = value; OnPropertyChanged(); }
        }

        public DevicesMainWindow DevMainWnd { get; set; }

        public RelayCommand BackCommand => new RelayCommand(ExecuteBackCommand);

        public RelayCommand HomeCommand => new RelayCommand(ExecuteHomeCommand);

        public RelayCommand MenuCommand => new RelayCommand(ExecuteMenuCommand);

        public RelayCommand ExitCommand => new RelayCommand(ExecuteExitCommand);

        public RelayCommand MoveCommand => new RelayCommand(ExecuteMoveCommand);

        private void ExecuteBackCommand(object obj)
        {
            // Sending is skipped when ConnectControlManager is null; the next two lines end any
            // active drag so the handle and IsDragMove stay in step.
            DevMainWnd?.ConnectControlManager?.SendKeyEvents(65307, 3);
            DevMainWnd.getGameHotKeyShowWnd().PART_DragMove.Visibility = Visibility.Collapsed;
            DevMainWnd.WindowHostControl.IsDragMove = false;
        }

        private void ExecuteHomeCommand(object obj)
        {
            DevMainWnd?.ConnectControlManager?.SendKeyEvents(65360, 3);
            DevMainWnd.getGameHotKeyShowWnd().PART_DragMove.Visibility = Visibility.Collapsed;
            DevMainWnd.WindowHostControl.IsDragMove = false;
        }
        private void ExecuteMenuCommand(object obj)
        {
            DevMainWnd?.ConnectControlManager?.SendKeyEvents(65440, 3);
            DevMainWnd.getGameHotKeyShowWnd().PART_DragMove.Visibility = Visibility.Collapsed;
            DevMainWnd.WindowHostControl.IsDragMove = false;
        }

        private void ExecuteExitCommand(object obj)
        {
            // 修正横屏存在全屏显示的情况， 因此需要调整为退出全屏幕显示
            if (DevMainWnd.IsFullDisplay)
            {
                DevMainWnd?.ChangeWindowFullDisplay(false);
            }
            else
            {
                // 此处需要显示出控制栏
                DevMainWnd?.ControlMianWindowBarHideOrShow();
                DevMainWnd.getGameHotKeyShowWnd().PART_DragMove.Visibility = Visibility.Collapsed;
                DevMainWnd.WindowHostControl.IsDragMove = false;
            }
        }

        private void ExecuteMoveCommand(object obj)
        {
            // Drag mode is flipped first and the handle's visibility is then read from the new
            // value, so false becomes true and PART_DragMove turns Visible.
            DevMainWnd.WindowHostControl.IsDragMove = !DevMainWnd.WindowHostControl.IsDragMove;
            DevMainWnd.getGameHotKeyShowWnd().PART_DragMove.Visibility = DevMainWnd.WindowHostControl.IsDragMove == true ? Visibility.Visible : Visibility.Collapsed;
        }

        public void RefreshUI(FloatBtnVisTypes btnVisTypes)
        {
            // None, HideRightBar and any unlisted value hide both buttons, HideAllBar shows both,
            // and FullScreen shows only Exit.
            switch (btnVisTypes)
            {
                case FloatBtnVisTypes.None:
                case FloatBtnVisTypes.HideRightBar:
                default:
                    ExitVisable = Visibility.Collapsed;
                    MoveVisable = Visibility.Collapsed;
                    break;
                case FloatBtnVisTypes.HideAllBar:
                    ExitVisable = Visibility.Visible;
                    MoveVisable = Visibility.Visible;
                    break;
                case FloatBtnVisTypes.FullScreen:
                    ExitVisable = Visibility.Visible;
                    MoveVisable = Visibility.Collapsed;
                    break;
            }
        }
    }
}
