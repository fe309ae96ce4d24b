/*
 * Holds the state of the macro tip popup: the text shown, a rolling log of at most 100 messages
 * with the newest first, and whether the popup is pinned. Pinning and closing both go through
 * MacroTipController. It must be assigned before either command runs, because neither checks it
 * for null.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using EvlaZo.View.PopupView.Contoller;
using EvlaZo.ViewModel;

namespace EvlaZo.View.PopupView
{
    /// <summary>
    /// 宏提示
    /// </summary>
    public class MacroTipViewModel : ViewModelBase
    {
        #region Header

        /// <summary>
        /// Brushes for the pin button: RoyalBlue while MacroTipController.IsLocked is true, white
        /// otherwise.
        /// </summary>
        readonly Brush LockMoveColor = new SolidColorBrush(Colors.RoyalBlue);
        readonly Brush UnLockMoveColor = new SolidColorBrush(Colors.White);

        private string _showTxt = "Empty Msg...";
        private int _delay = 3;

        private bool _isExpanded = false;//鼠标移入展开
        private ObservableCollection<string> logList = new ObservableCollection<string>();
        private Brush _thumbtackColor = new SolidColorBrush(Colors.White);

        #endregion

        #region Properties

        public string ShowTxt { get => _showTxt;
            set
            {
                _showTxt = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 自动隐藏时间,它只负责一次性展示
        /// </summary>
        public int Delay { get => _delay;
            set
            {
                _delay = value; 
                OnPropertyChanged();
            }
        }

        public Brush ThumbtackColor { get => _thumbtackColor; set {
                _thumbtackColor = value;
                OnPropertyChanged();
            }
        }
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// 是否总是现实,它代表宏功能
        /// </summary>
        public bool IsAwaysShow { get; set; } = true;
        public ObservableCollection<string> LogList
        {
            get
            {
                return logList;
            }
            set
            {
                logList = value;
                OnPropertyChanged();
            }
        }

        public MacroTipController MacroTipController { get; set; }

        #endregion

        #region Command

        public RelayCommand CloseCmd => new RelayCommand(ExCloseCmd);
        /// <summary>
        /// Each press flips the controller's lock and picks the matching pin colour, so
        /// ThumbtackColor follows IsLocked.
        /// </summary>
        public RelayCommand ThumbtackCmd => new RelayCommand(obj => {

            MacroTipController.IsLocked = !MacroTipController.IsLocked;

            if (MacroTipController.IsLocked)
            {
                ThumbtackColor = LockMoveColor;
            }
            else
            {
                ThumbtackColor = UnLockMoveColor;
            }

        });

        #endregion

        #region private Method
        /// <summary>
        /// Closing while collapsed also clears IsAwaysShow. The controller is then hidden and
        /// unlocked, and the pin colour is reset to match the unlocked state.
        /// </summary>
        private void ExCloseCmd(object obj)
        {
            if(!IsExpanded) IsAwaysShow = false;
            MacroTipController.Hide();
            MacroTipController.IsLocked = false;//被关掉了,赶紧解锁
            ThumbtackColor = UnLockMoveColor;
        }


        public void AddLog(string message)
        {
            // Keeps at most 100 entries: at 100, the oldest entry at index 99 is removed before
            // the new message goes in at index 0, so the count stays at 100.
            if (logList.Count >= 100)
            {
                logList.RemoveAt(99);
            }
            logList.Insert(0, message);
        }

        #endregion
    }
}
