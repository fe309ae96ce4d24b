/*
 * Settings view model for a slide-attack widget. SelectMode, DelayTime, IntervalDelay,
 * IntervalTimes and BackDelay forward to the current SlideAttackDataModel. Each of their setters
 * raises its change notification and then calls setStateChanged on the owning GameHotKeyDragDlg,
 * if HotKeySetDlg is set. TotalTimes and IsOpenSet are view-only state: they neither reach the
 * model nor notify the dialog. Assigning DataModel re-raises every wrapper name, so bound controls
 * show the new model's values.
 */
using EvlaZo.ViewModel;

namespace EvlaZo.GameHotKey.Widget
{
    public class GameHotKeyForSlideAttackViewModel : ViewModelBase
    {
        private bool _isOpenSet = false;

        /// <summary>
        /// 滑动压枪的总延时
        /// </summary>
        private int _totalTimes = 100;

        /// <summary>
        /// 滑动发射模式
        /// </summary>
        public int SelectMode
        {
            // The mode number is stored without any range check. The model's default of 0 equals
            // GameHotKeyConstant.SLIDE_ATTACK_SET_NORMAL_MODE; 1 and 2 match the fast and delay
            // constants.
            get => _dataModel.SelectMode;
            set
            {
                _dataModel.SelectMode = value;
                OnPropertyChanged();
                HotKeySetDlg?.setStateChanged();
            }
        }

        /// <summary>
        /// 压枪滑动的整个时间
        /// </summary>
        public int DelayTime
        {
            get => _dataModel.DelayTime;
            set
            {
                _dataModel.DelayTime = value;
                OnPropertyChanged();
                HotKeySetDlg?.setStateChanged();
            }
        }

        /// <summary>
        /// 滑动压枪间隔延时 （毫秒）
        /// </summary>
        public int IntervalDelay
        {
            get => _dataModel.IntervalDelay;
            set
            {
                _dataModel.IntervalDelay = value;
                OnPropertyChanged();
                HotKeySetDlg?.setStateChanged();
            }
        }

        /// <summary>
        /// 延时滑动的总次数
        /// </summary>
        public int IntervalTimes
        {
            get => _dataModel.IntervalTimes;
            set
            {
                _dataModel.IntervalTimes = value;
                OnPropertyChanged();
                HotKeySetDlg?.setStateChanged();
            }
        }

        /// <summary>
        /// 滑动结束回退时间 （毫秒）
        /// </summary>
        public int BackDelay
        {
            get => _dataModel.BackDelay;
            set
            {
                _dataModel.BackDelay = value;
                OnPropertyChanged();
                HotKeySetDlg?.setStateChanged();
            }
        }

        /// <summary>
        /// 滑动时间
        /// </summary>
        public int TotalTimes
        {
            get => _totalTimes;
            set
            {
                _totalTimes = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///  是否打开设置界面
        /// </summary>
        public bool IsOpenSet
        {
            get => _isOpenSet;
            set { _isOpenSet = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Created here so the wrapper getters work before any DataModel assignment.
        /// </summary>
        private SlideAttackDataModel _dataModel = new SlideAttackDataModel();

        public SlideAttackDataModel DataModel
        {
            get => _dataModel;
            set
            {
                // DataModel and the wrapper properties that read from it raise a change.
                _dataModel = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(SelectMode));
                OnPropertyChanged(nameof(DelayTime));
                OnPropertyChanged(nameof(IntervalDelay));
                OnPropertyChanged(nameof(IntervalTimes));
                OnPropertyChanged(nameof(BackDelay));
            }
        }

        /// <summary>
        /// dlg 引用
        /// </summary>
        public GameHotKeyDragDlg HotKeySetDlg { get; set; }

        /// <summary>
        /// 设置
        /// </summary>
        public RelayCommand OpenSettingCmd => new RelayCommand(e =>
        {
            // Each read of the property builds a new command, which only opens the settings panel.
            IsOpenSet = true;
        });
    }

    /// <summary>
    /// Plain data holder with no change events, so only the view model's wrappers announce edits.
    /// LeftKey, RightKey, TopKey, BottomKey, CenterKey and ViewRect have no wrapper. The defaults
    /// are DelayTime 50, IntervalDelay 10, IntervalTimes 10 and BackDelay 0.
    /// </summary>
    public class SlideAttackDataModel
    {
        /// <summary>
        /// 当前 View 的视图
        /// </summary>
        public System.Windows.Rect ViewRect { get; set; }

        /// <summary>
        /// 滑动左 键值
        /// </summary>
        public int LeftKey { get; set; }

        /// <summary>
        /// 滑动右 键值
        /// </summary>
        public int RightKey { get; set; }

        /// <summary>
        /// 滑动上 键值
        /// </summary>
        public int TopKey { get; set; }

        /// <summary>
        /// 滑动下 键值
        /// </summary>
        public int BottomKey { get; set; }

        /// <summary>
        /// 滑动复位的键值
        /// </summary>
        public int CenterKey { get; set; }

        /// <summary>
        /// 选择滑动模式
        /// </summary>
        public int SelectMode { get; set; } = 0;

        /// <summary>
        /// 压枪滑动的整个时间
        /// </summary>
        public int DelayTime { get; set; } = 50;

        /// <summary>
        /// 滑动压枪间隔延时 （毫秒）
        /// </summary>
        public int IntervalDelay { get; set; } = 10;

        /// <summary>
        /// 延时滑动的总次数
        /// </summary>
        public int IntervalTimes { get; set; } = 10;

        /// <summary>
        /// 滑动结束回退时间 （毫秒）
        /// </summary>
        public int BackDelay { get; set; } = 0;

        public bool IsSyncFlag { get; set; } = false;
    }
}
