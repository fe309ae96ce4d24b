/*
 * Settings view model for a roulette-selection widget. Speed, BackDelay and IsCompatibilityMode
 * forward to a RouletteSelectionDataModel and raise change notifications. Speed and BackDelay also
 * call setStateChanged on the owning dialog when one is attached. IsCompatibilityMode does not;
 * OpenCompatibilityCmd does that step instead. Replacing DataModel raises all three wrapper names.
 */
using System.Windows;
using EvlaZo.ViewModel;

namespace EvlaZo.GameHotKey.Widget
{
    public class GameHotKeyForRouletteSelectionViewModel : ViewModelBase
    {
        private bool _isOpenSet = false;

        /// <summary>
        /// 转轮速度
        /// </summary>
        public int Speed
        {
            get => _dataModel.Speed;
            set
            {
                _dataModel.Speed = value;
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
        /// 兼容模式
        /// </summary>
        public bool IsCompatibilityMode
        {
            get => _dataModel.IsCompatibilityFlag;
            set
            {
                _dataModel.IsCompatibilityFlag = value;
                // No dialog notification happens here; OpenCompatibilityCmd supplies it.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 是否打开设置界面
        /// </summary>
        public bool IsOpenSet
        {
            get => _isOpenSet;
            set { _isOpenSet = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The wrappers read from this object from the start, with Speed 25, BackDelay 0 and
        /// compatibility off.
        /// </summary>
        private RouletteSelectionDataModel _dataModel = new RouletteSelectionDataModel();

        public RouletteSelectionDataModel DataModel
        {
            get => _dataModel;
            set
            {
                // Replacing the model also raises the properties that read from it.
                _dataModel = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(Speed));
                OnPropertyChanged(nameof(BackDelay));
                OnPropertyChanged(nameof(IsCompatibilityMode));
            }
        }

        /// <summary>
        /// dlg 引用
        /// </summary>
        public GameHotKeyDragDlg HotKeySetDlg { get; set; }

        /// <summary>
        /// 打开设置
        /// </summary>
        public RelayCommand OpenSettingCmd => new RelayCommand(e =>
        {
            // Each read of the property builds a new command, which only opens the settings panel.
            IsOpenSet = true;
        });

        /// <summary>
        /// 兼容模式
        /// </summary>
        public RelayCommand OpenCompatibilityCmd => new RelayCommand(e =>
        {
            // This only notifies the dialog; it does not change IsCompatibilityFlag.
            HotKeySetDlg?.setStateChanged();
        });
    }

    /// <summary>
    /// 转轮选择单例数据
    /// </summary>
    public class RouletteSelectionDataModel
    {
        /// <summary>
        /// 当前 View 的视图
        /// </summary>
        public Rect ViewRect { get; set; }

        /// <summary>
        /// 呼出快捷键
        /// </summary>
        public int HotKey { get; set; }

        /// <summary>
        /// 转轮速度
        /// </summary>
        public int Speed { get; set; } = 25;

        /// <summary>
        /// 滑动结束回退时间 （毫秒）
        /// </summary>
        public int BackDelay { get; set; } = 0;

        public bool IsSyncFlag { get; set; } = false;

        /// <summary>
        /// 兼容模式
        /// </summary>
        public bool IsCompatibilityFlag { get; set; } = false;
    }
}
