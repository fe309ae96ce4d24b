/*
 * Backs a message panel in the game hot-key screens by holding its message text and whether its
 * action buttons are shown. ShowMsgByType sets both: the buttons appear only for WARNING and
 * NO_DATA. Init must be called first with the owning GameHotKeySelectViewModel, because both
 * commands act through it. The jump command restores, shows and activates the main connection
 * window, then switches it to the WebHotKey page. The add command leaves Official mode if needed,
 * adds a new hot key, and puts the hot-key list view into the page content.
 */
using EvlaZo.GameHotKey.Enum;
using EvlaZo.ViewModel;
using System.Windows;

namespace EvlaZo.GameHotKey
{
    public class GameHotKeyListMsgViewModel : ViewModelBase
    {
        public GameHotKeyListMsgViewModel()
        {
            
        }
        private string _msgTipText = default;
        public string MsgTipText { get => _msgTipText; set { _msgTipText = value; OnPropertyChanged(); } }
        /// <summary>
        /// The buttons start hidden until ShowMsgByType is called with a type that shows them.
        /// </summary>
        private Visibility _handleBtnsVis = Visibility.Collapsed;
        public Visibility HandleBtnsVis { get => _handleBtnsVis; set { _handleBtnsVis = value; OnPropertyChanged(); } }
        /// <summary>
        /// 添加新按钮事件
        /// </summary>
        public RelayCommand AddNewCommand { get => new RelayCommand(ExecuteAddNewCommand); }
        //跳转按钮事件

        public RelayCommand JumpDownPageCommand { get => new RelayCommand(ExecuteJumpDownPageCommand); }

        /// <summary>
        /// 接受控制翻页
        /// </summary>
        public GameHotKeySelectViewModel GameHotKeySelectVM { get; set; }
        /// <summary>
        /// 跳转页面
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteJumpDownPageCommand(object obj)
        {
            // A minimized window is restored first, so the Show and Activate calls below bring it
            // up at normal size.
            if(GameHotKeySelectVM?.DevMainWnd?.ConnectMain?.WindowState == WindowState.Minimized)
                GameHotKeySelectVM.DevMainWnd.ConnectMain.WindowState = WindowState.Normal;
            // GameHotKeySelectVM, DevMainWnd and ConnectMain are used here without null checks, so
            // all three must be set before this command runs.
            if (!GameHotKeySelectVM.DevMainWnd.ConnectMain.IsVisible)
                GameHotKeySelectVM?.DevMainWnd?.ConnectMain?.Show();
            GameHotKeySelectVM?.DevMainWnd?.ConnectMain?.Activate();
            // The page is switched last, after the window is visible and active.
            GameHotKeySelectVM?.DevMainWnd?.ConnectMain?.ConnectPagesManager.ChangePage(EvlaZo.Pages.ConncetPages.PageTypes.WebHotKey);
        }
        /// <summary>
        /// 添加新操作
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteAddNewCommand(object obj)
        {
            // HotKeyTypes is read without a null check, which means Init must have run. Official
            // mode is switched to the all-hot-key mode before adding, so the new hot key is added
            // in that mode.
            if(GameHotKeySelectVM.HotKeyTypes == HotKeyTypes.Official)
                GameHotKeySelectVM?.SwitchToAllHotKeyMode();
            GameHotKeySelectVM?.AddNewHotKey();
          
            // After the add, the list view becomes the page content so the user sees the hot-key
            // list.
            GameHotKeySelectVM.PageContent = GameHotKeySelectVM?.GameHotKeyListView;

        }

       /// <param name="hotKeyMsgTypes"></param>
       /// <param name="msg"></param>
        public void ShowMsgByType(HotKeyMsgTypes hotKeyMsgTypes,string msg)
        {
            // The text is set before the switch, so every message type, including unlisted ones,
            // updates the message.
            this.MsgTipText = msg;
            switch(hotKeyMsgTypes)
            {
                case HotKeyMsgTypes.SUCCESS:
                    {
                        HandleBtnsVis = Visibility.Collapsed;
                    }
                    break;
                case HotKeyMsgTypes.LOADING:
                    {
                        HandleBtnsVis = Visibility.Collapsed;
                    }
                    break;
                case HotKeyMsgTypes.FAIL:
                    {
                        HandleBtnsVis = Visibility.Collapsed;
                    }
                    break;
                // WARNING and NO_DATA are the only types that show the buttons. For example,
                // NO_DATA gives Visible, while LOADING gives Collapsed.
                case HotKeyMsgTypes.WARNING:
                    {
                        HandleBtnsVis = Visibility.Visible;
                    }
                    break;
                case HotKeyMsgTypes.NO_DATA:
                    {
                        HandleBtnsVis = Visibility.Visible;
                    }
                    break;
                case HotKeyMsgTypes.ERROR:
                    {
                        HandleBtnsVis = Visibility.Collapsed;
                    }
                    break;
                // Any enum value without its own case hides the buttons.
                default:
                    {
                        HandleBtnsVis = Visibility.Collapsed;
                    }
                    break;

            }
        
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="gameHotKeySelectViewModel"></param>
        public void Init(GameHotKeySelectViewModel gameHotKeySelectViewModel)
        {
            // Stores the reference that both commands use, so this call has to come before either
            // command executes.
            GameHotKeySelectVM = gameHotKeySelectViewModel;
        }
    }
}
