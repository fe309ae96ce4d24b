/*
 * View model for the settings of a pinch-zoom widget. IntervalDelay, IntervalTimes and BackDelay
 * read and write the current PinchZoomDataModel directly. Each of their setters raises its own
 * change and then calls setStateChanged on the owning GameHotKeyDragDlg, if HotKeySetDlg is set.
 * TotalTimes and IsOpenSet live only in the view model and never notify the dialog. Replacing
 * DataModel re-raises the three wrapper names, so bindings read the new object's values.
 */
using EvlaZo.ViewModel;

namespace EvlaZo.GameHotKey.Widget
{
    public class GameHotKeyForPinchZoomViewModel : ViewModelBase
    {


        private bool _isOpenSet = false;

        /// <summary>
        /// 滑动压枪的总延时
        /// </summary>
        private int _totalTimes = 100;
        /// <summary>
        /// 滑动缩放Y值间隔延时 （毫秒）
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
        /// Y值缩放次数（避免控件过大映射游戏中内不全屏）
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
        /// Starts as a fresh model with the defaults declared below, so the wrappers have an object
        /// to read before DataModel is ever assigned.
        /// </summary>
        private PinchZoomDataModel _dataModel = new PinchZoomDataModel();

        public PinchZoomDataModel DataModel
        {
            get => _dataModel;
            set
            {
                // Replacing the model raises DataModel and the wrappers that read from it.
                _dataModel = value;
                OnPropertyChanged();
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
            IsOpenSet = true;
        });
    }

    /// <summary>
    /// Plain data holder without change notification, so edits made directly on it raise no event.
    /// DelayTime, ZoomMinKey, ZoomMaxKey and ViewRect have no wrapper in the view model. The
    /// defaults are DelayTime 50, IntervalDelay 20, IntervalTimes 25 and BackDelay 0.
    /// </summary>
    public class PinchZoomDataModel
    {
        /// <summary>
        /// 当前 View 的视图
        /// </summary>
        public System.Windows.Rect ViewRect { get; set; }
        /// <summary>
        ///  最小双指张开键值
        /// </summary>
        public int ZoomMinKey { get; set; }
        /// <summary>
        ///  最大双指张开键值
        /// </summary>
        public int ZoomMaxKey { get; set; }
        /// <summary>
        /// 压枪滑动的整个时间
        /// </summary>
        public int DelayTime { get; set; } = 50;

        /// <summary>
        /// 滑动缩放Y值间隔延时 （毫秒）
        /// </summary>
        public int IntervalDelay { get; set; } = 20;

        /// <summary>
        /// Y值缩放次数（避免控件过大映射游戏中内不全屏）
        /// </summary>
        public int IntervalTimes { get; set; } = 25;

        /// <summary>
        /// 滑动结束回退时间 （毫秒）
        /// </summary>
        public int BackDelay { get; set; } = 0;

        public bool IsSyncFlag { get; set; } = false;
    }
}
