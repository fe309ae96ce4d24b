/*
 * Exposes the window-arrangement, tip and stretch-tile settings to the window settings panel and
 * saves them. Most properties read and write straight through to
 * GlobalConfigHelper.Instance.SettingsModel, so the shared in-memory settings change as soon as a
 * binding sets them. Saving goes through SaveInGlobalFile, called either inside a setter (sizes,
 * offsets, spacing, count) or in a command run after the binding (modes, flags, dock). RefreshData
 * stores the DevViewModel and calls UpDateSelect to select the direction entry matching the stored
 * dock. DirectionModeCommand writes the chosen entry's key back as the dock.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using EvlaZo.AppCenter;
using EvlaZo.Helper;
using EvlaZo.Pages;
using EvlaZo.View.ConnectManagerView;
using EvlaZo.View.PopupView;
using EvlaZo.View.SettingView.Model;
using EvlaZo.ViewModel;

namespace EvlaZo.View.SettingView
{
    /// <summary>
    /// Apart from the direction list and its selection, the view model keeps no setting values of
    /// its own. Every other property reads the shared settings model each time, so values changed
    /// elsewhere are seen on the next read.
    /// </summary>
    public class WindowSettingsViewModel : ViewModelBase,IHandleViewModel
    {
        /// <summary>
        /// The setter only updates memory and raises PropertyChanged. The value is saved by
        /// ExecuteStretchTileCommand, which may first reset it to false.
        /// </summary>
        public bool IsStretchTile
        {
            get
            {
                return GlobalConfigHelper.Instance.SettingsModel.IsStretchTile;
            }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.IsStretchTile = value;
              
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// IsRecordLocation and IsPopupsTip follow the same pattern: the setter updates memory
        /// only, and their commands save the value the binding wrote.
        /// </summary>
        public bool IsRecordLocation
        {
            get
            {
                return GlobalConfigHelper.Instance.SettingsModel.IsRecordLocation;
            }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.IsRecordLocation = value;

                OnPropertyChanged();
            }
        }
        public bool IsPopupsTip
        {
            get
            {
                return GlobalConfigHelper.Instance.SettingsModel.IsPopupsTip;
            }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.IsPopupsTip = value;

                OnPropertyChanged();
            }
        }
        /// <summary>
        /// The mode properties (height-set, offset, grid, start-location, spacing) do not save in
        /// the setter. Each has a matching command that saves the value afterwards.
        /// </summary>
        public int WindowArrangeHeightSetMode
        {
            get
            {
                return GlobalConfigHelper.Instance.SettingsModel.WindowArrangeHeightSetMode;
            }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.WindowArrangeHeightSetMode = value;
                OnPropertyChanged();
            }
        }
        public int WindowArrangeOffsetMode
        {
            get
            {
                return GlobalConfigHelper.Instance.SettingsModel.WindowArrangeOffsetMode;
            }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.WindowArrangeOffsetMode = value;
                OnPropertyChanged();
            }
        }
        public int WindowArrangeGridMode
        {
            get
            {
                return GlobalConfigHelper.Instance.SettingsModel.WindowArrangeGridMode;
            }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.WindowArrangeGridMode = value;
                OnPropertyChanged();
            }
        }
        public int WindowArrangeStartLocMode
        {
            get
            {
                return GlobalConfigHelper.Instance.SettingsModel.WindowArrangeStartLocMode;
            }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.WindowArrangeStartLocMode = value;
                OnPropertyChanged();
            }
        }
        public int WindowArrangeSpaceMode
        {
            get
            {
                return GlobalConfigHelper.Instance.SettingsModel.WindowArrangeSpaceMode;
            }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.WindowArrangeSpaceMode = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Unlike the mode properties, this setter saves at once. It reads the property back, so
        /// the value just stored in the shared model is the one written.
        /// </summary>
        public int WindowArrangeNum
        {
            get
            {
                return GlobalConfigHelper.Instance.SettingsModel.WindowArrangeNum;
            }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.WindowArrangeNum = value;
                OnPropertyChanged();
                // Each SaveInGlobalFile call in this class passes the property's own name as the
                // key. Renaming a property leaves the saved key unchanged unless the string is
                // edited too.
                SaveInGlobalFile("WindowArrangeNum", WindowArrangeNum);
            }
        }
        public int WindowHeightSize
        {
            get
            {
                return GlobalConfigHelper.Instance.SettingsModel.WindowHeightSize;
            }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.WindowHeightSize = value;
                OnPropertyChanged();
                // WindowHeightSize, the offsets and the spacing save on every set. A binding that
                // updates per keystroke therefore writes once per change.
                SaveInGlobalFile("WindowHeightSize", WindowHeightSize);
            }
        }
        public int WindowArrangeOffsetX
        {
            get
            {
                return GlobalConfigHelper.Instance.SettingsModel.WindowArrangeOffsetX;
            }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.WindowArrangeOffsetX = value;
                OnPropertyChanged();
                SaveInGlobalFile("WindowArrangeOffsetX", WindowArrangeOffsetX);
            }
        }
        public int WindowArrangeOffsetY
        {
            get
            {
                return GlobalConfigHelper.Instance.SettingsModel.WindowArrangeOffsetY;
            }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.WindowArrangeOffsetY = value;
                OnPropertyChanged();
                SaveInGlobalFile("WindowArrangeOffsetY", WindowArrangeOffsetY);
            }
        }
        public int WindowArrangeSpaceRow
        {
            get
            {
                return GlobalConfigHelper.Instance.SettingsModel.WindowArrangeSpaceRow;
            }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.WindowArrangeSpaceRow = value;
                OnPropertyChanged();
                SaveInGlobalFile("WindowArrangeSpaceRow", WindowArrangeSpaceRow);
            }
        }
        public int WindowArrangeSpaceCol
        {
            get
            {
                return GlobalConfigHelper.Instance.SettingsModel.WindowArrangeSpaceCol;
            }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.WindowArrangeSpaceCol = value;
                OnPropertyChanged();
                SaveInGlobalFile("WindowArrangeSpaceCol", WindowArrangeSpaceCol);
            }
        }
        /// <summary>
        /// The setter updates memory only. ExecuteDirectionModeCommand sets this from the selected
        /// combo entry and then saves it.
        /// </summary>
        public int WindowArrangeDock
        {
            get
            {
                return GlobalConfigHelper.Instance.SettingsModel.WindowArrangeDock;
            }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.WindowArrangeDock = value;
                OnPropertyChanged();             
            }
        }
        /// <summary>
        /// The selected direction entry exists only in this view model and is not itself stored in
        /// the settings. UpDateSelect derives it from WindowArrangeDock.
        /// </summary>
        private ComboBoxInfoModel _directionCombboxItem;
        public ComboBoxInfoModel DirectionCombboxItem
        {
            get { return _directionCombboxItem; }
            set
            {
                _directionCombboxItem = value;
                OnPropertyChanged();               
            }
        }
        /// <summary>
        /// The entry keys "0" and "1" are the dock values as strings. Their texts are looked up
        /// from language resources once, when the view model is constructed.
        /// </summary>
        private ObservableCollection<ComboBoxInfoModel> _directionCombboxList = new ObservableCollection<ComboBoxInfoModel>() {
            new ComboBoxInfoModel(){ Key="0",Text=CommonHelper.GetLanguageStr("tg.dev.wnd.setting.window.arrange.loc.left"),VIP=false},
            new ComboBoxInfoModel(){ Key="1",Text=CommonHelper.GetLanguageStr("tg.dev.wnd.setting.window.arrange.loc.right"),VIP=false},
        };
        public ObservableCollection<ComboBoxInfoModel> DirectionCombboxList
        {
            get { return _directionCombboxList; }
            set
            {
                _directionCombboxList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set by RefreshData and null when RefreshData is called without one. The record-location
        /// handler and the stretch-tile handler's VIP path check it before use.
        /// </summary>
        public DevViewModel DevViewModel
        {
            get;set;
        }
        public SettingsMainViewModel SettingsMainViewModel { get; set; }

        /// <summary>
        /// Each read of a command property builds a new RelayCommand. A binding gets whatever
        /// instance existed when it read the property, and two reads never return the same object.
        /// </summary>
        public RelayCommand StretchTileCommand
        {
            get => new RelayCommand(new Action<object>(this.ExecuteStretchTileCommand));
        }

        public RelayCommand RecordLocationCommand
        {
            get => new RelayCommand(new Action<object>(this.ExecuteRecordLocationCommand));
        }

        public RelayCommand PopupsTipCommand
        {
            get => new RelayCommand(new Action<object>(this.ExecutePopupsTipCommand));
        }

        public RelayCommand DirectionModeCommand
        {
            get => new RelayCommand(new Action<object>(this.ExecuteDirectionModeCommand));
        }
        public RelayCommand WindowArrangeGridCommand
        {
            get => new RelayCommand(new Action<object>(this.ExecuteWindowArrangeGridCommand));
        }
        public RelayCommand WindowArrangeHeightSetCommand
        {
            get => new RelayCommand(new Action<object>(this.ExecuteWindowArrangeHeightSetCommand));
        }
        public RelayCommand WindowArrangeStartLocCommand
        {
            get => new RelayCommand(new Action<object>(this.ExecuteWindowArrangeStartLocCommand));
        }
        public RelayCommand WindowArrangeOffsetCommand
        {
            get => new RelayCommand(new Action<object>(this.ExecuteWindowArrangeOffsetCommand));
        }
        public RelayCommand WindowArrangeSpaceCommand
        {
            // Same role as the other mode commands, written inline: it saves the spacing mode that
            // the binding already wrote.
            get => new RelayCommand(obj => SaveInGlobalFile("WindowArrangeSpaceMode", WindowArrangeSpaceMode));
        }

        /// <summary>
        /// The offset, spacing, grid, start-location and height-mode handlers only persist the value
        /// that the binding has already written.
        /// </summary>
        private void ExecuteWindowArrangeOffsetCommand(object obj)
        {
            // Saves the value the binding already stored in the shared model, under the property's
            // name.
            SaveInGlobalFile("WindowArrangeOffsetMode", WindowArrangeOffsetMode);
        }

        private void ExecuteWindowArrangeStartLocCommand(object obj)
        {
            SaveInGlobalFile("WindowArrangeStartLocMode", WindowArrangeStartLocMode);
        }

        private void ExecuteWindowArrangeGridCommand(object obj)
        {
            SaveInGlobalFile("WindowArrangeGridMode", WindowArrangeGridMode);
        }

        private void ExecuteWindowArrangeHeightSetCommand(object obj)
        {
            SaveInGlobalFile("WindowArrangeHeightSetMode", WindowArrangeHeightSetMode);
        }

        /// <summary>
        /// Converts the selected entry's string key to the dock number. For example, selecting the
        /// entry with key "1" sets WindowArrangeDock to 1 and saves 1. The window settings view
        /// runs this command whenever the direction combo's selection changes.
        /// </summary>
        private void ExecuteDirectionModeCommand(object obj)
        {           
            WindowArrangeDock = Convert.ToInt32(DirectionCombboxItem.Key);
            SaveInGlobalFile("WindowArrangeDock", WindowArrangeDock);
        }

        private void ExecutePopupsTipCommand(object obj)
        {
         
            // Only saves the flag that the binding already wrote.
            SaveInGlobalFile("IsPopupsTip", IsPopupsTip);
        }
        private void ExecuteRecordLocationCommand(object obj)
        {
            // When a main device window exists, it saves its location first, then the flag is
            // saved. With no DevViewModel or window, only the flag is saved.
            if (this.DevViewModel != null && this.DevViewModel.DevMainWnd != null)
            {
                this.DevViewModel.DevMainWnd.SaveLoction();
            }
            SaveInGlobalFile("IsRecordLocation", IsRecordLocation);
        }

        private void ExecuteStretchTileCommand(object obj)
        {
            // Without VIP status, it shows the purchase prompt on the settings window reached
            // through DevViewModel. It then sets IsStretchTile back to false, which raises
            // PropertyChanged so the toggle reverts, and returns without saving anything.
            if (!TGWebUserHandler.Instance.isVipOne())
            {
                PopupWndManager.Instance.ShowBuyVipTip(this.DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
                IsStretchTile = false;
                return;
            }

            if (this.DevViewModel != null)
            {
                // With VIP status, the main window's mirror margin is recomputed for the new value
                // before the flag is saved.
                this.DevViewModel.DevMainWnd?.ChangeMirrorMarginSize();
            }
            SaveInGlobalFile("IsStretchTile", IsStretchTile);
        }
        /// <summary>
        /// The single point where this class hands a setting to GlobalConfigHelper.SaveByAttribute
        /// as a name and value pair.
        /// </summary>
        private void SaveInGlobalFile(string parName, object parVal)
        {
            GlobalConfigHelper.Instance.SaveByAttribute(parName, parVal);
        }

        /// <summary>
        /// Returns null for a null or empty list, or for a null or empty key. Otherwise it uses
        /// First, which throws InvalidOperationException when no entry matches. For example, a
        /// stored dock of 2 against keys "0" and "1" throws.
        /// </summary>
        private ComboBoxInfoModel GetItemByKey(string key, ObservableCollection<ComboBoxInfoModel> list)
        {
            if (list == null || list.Count < 1) return null;
            if (string.IsNullOrEmpty(key)) return null;
            return list.First(x => x.Key.Equals(key));
        }

        /// <summary>
        /// Only keeps a reference to the parent view model. It loads no data and does not refresh
        /// the selection.
        /// </summary>
        public void InitData(SettingsMainViewModel settingsMainViewModel)
        {
            this.SettingsMainViewModel = settingsMainViewModel;
        }

        /// <summary>
        /// Maps the stored dock to its entry. For example, dock 1 becomes key "1" and selects the
        /// second entry. If the combo reports this as a selection change, the view runs
        /// DirectionModeCommand, which saves the same dock again.
        /// </summary>
        public void UpDateSelect()
        {
            DirectionCombboxItem = GetItemByKey(this.WindowArrangeDock.ToString(), DirectionCombboxList);
        }

        /// <summary>
        /// Replaces DevViewModel with the argument, or null when it is omitted, and then resyncs
        /// the direction selection from the stored dock.
        /// </summary>
        public void RefreshData(MobileSettingsModel mobileSettingsModel, DevViewModel devViewModel = null)
        {
            this.DevViewModel = devViewModel;
            UpDateSelect();
        }
    }
}
