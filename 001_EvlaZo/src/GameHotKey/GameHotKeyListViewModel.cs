/*
 * Backs a hot key list panel. It holds the row views, the selected row, the search bar state and
 * the visibility of each action button, and it turns button clicks into calls on the
 * GameHotKeySelectViewModel passed to Init. The Select methods set HotKeyRowView, and a selection
 * change runs LoadHotKeyOnUI. LoadHotKeyOnUI copies the chosen row's data into
 * GameHotKeySelectVM.GameHotKeyMainWnd and, for official, cloud and some local rows, deletes,
 * moves or rewrites hot key files in the folder that GameHotkeyConstant.GetKeysPath returns.
 * Scrolling is only requested, through the ScrollIntoViewRequested event. Init must run before the
 * members that read GameHotKeySelectVM, because several of them dereference it directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.GameHotKey.View;
using EvlaZo.Helper;
using EvlaZo.ViewModel;

namespace EvlaZo.GameHotKey
{
    /// <summary>
    /// Base class for the panel's view model. Property setters raise change notification through
    /// OnPropertyChanged, and each setter raises it even when the new value equals the old one.
    /// </summary>
    public class GameHotKeyListViewModel : ViewModelBase
    {

        /// <summary>
        /// Set to true after the first successful SelectByFileName or SelectById. Only that first
        /// selection waits 500 ms before it is applied, and the flag is never reset for the life of
        /// this instance.
        /// </summary>
        private bool _isInited = false;
        private bool _isSearched = false;
        #region Fileds

        /// <summary>
        /// The title text shown above the list. ChangeTitleContent sets it, and LoadHotKeyOnUI
        /// empties it when nothing is selected.
        /// </summary>
        private string _hotKeyName = string.Empty;
        private string _seartchText = string.Empty;

        /// <summary>
        /// Shows the member icon next to the title. It is Visible only when the selected row's
        /// isVip equals 1.
        /// </summary>
        private System.Windows.Visibility _vipIconVis = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility _showSearchBtnVis = System.Windows.Visibility.Visible;
        private System.Windows.Visibility _searchControlVis = System.Windows.Visibility.Collapsed;

        /// <summary>
        /// These defaults match the Local case of ChangeHandleBtnsVis, so the buttons look as they
        /// do for local rows until that method is called with another type.
        /// </summary>
        private System.Windows.Visibility _addNewBtnVis = System.Windows.Visibility.Visible;
        private System.Windows.Visibility _viewBtnVis = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility _uploadBtnVis = System.Windows.Visibility.Visible;
        private System.Windows.Visibility _shareBtnVis = System.Windows.Visibility.Visible;
        private System.Windows.Visibility _renameBtnVis = System.Windows.Visibility.Visible;
        private System.Windows.Visibility _deleteBtnVis = System.Windows.Visibility.Visible;
        /// <summary>
        /// Controls the red dot on the settings button. The constructor collapses it when
        /// RedDotTipCache already holds the settings flag, and the first SETTING click collapses it
        /// for good.
        /// </summary>
        private System.Windows.Visibility _redDotVis = System.Windows.Visibility.Visible;

        /// <summary>
        /// The selected row view, which the DELETE, UPLOAD, SHARE, RENAME and VIEW actions work on.
        /// The Select methods and CheckEmptyHotKey write it.
        /// </summary>
        private GameHotKeyRowView _hotKeyRowView = null;
        private ObservableCollection<GameHotKeyRowView> _hotKeyRowViewCollection = new ObservableCollection<GameHotKeyRowView>();

        /// <summary>
        /// The resource is looked up while the instance is being built, so Application.Current must
        /// already exist. FindResource throws if the key is missing.
        /// </summary>
        private System.Windows.Media.Geometry _searchGeo = (System.Windows.Media.Geometry)Application.Current.FindResource("TG_SEARCH_SVG");
        private ObservableCollection<GameHotKeyRowView> _filteredCollection;

        /// <summary>
        /// Raised with the row to bring into view. Handlers are left to the view, and this class
        /// never scrolls on its own.
        /// </summary>
        public event EventHandler<ScrollIntoViewEventArgs> ScrollIntoViewRequested;

        #endregion Fileds

        #region Properties

        public Geometry SearchGeo
        {
            get => _searchGeo;
            set
            {
                _searchGeo = value;
                OnPropertyChanged();
            }
        }

        public string HotKeyName
        {
            get => _hotKeyName;
            set
            {
                _hotKeyName = value;
                OnPropertyChanged();
            }
        }

        public string SeartchText
        {
            get => _seartchText;
            set
            {
                _seartchText = value;
                OnPropertyChanged();
            }
        }

        public Visibility VipIconVis
        {
            get => _vipIconVis;
            set
            {
                _vipIconVis = value;
                OnPropertyChanged();
            }
        }

        public Visibility ShowSearchBtnVis
        {
            get => _showSearchBtnVis;
            set
            {
                _showSearchBtnVis = value;
                OnPropertyChanged();
            }
        }

        public Visibility SearchControlVis
        {
            get => _searchControlVis;
            set
            {
                _searchControlVis = value;
                OnPropertyChanged();
            }
        }

        public Visibility AddNewBtnVis
        {
            get => _addNewBtnVis;
            set
            {
                _addNewBtnVis = value;
                OnPropertyChanged();
            }
        }

        public Visibility ViewBtnVis
        {
            get => _viewBtnVis;
            set
            {
                _viewBtnVis = value;
                OnPropertyChanged();
            }
        }

        public Visibility UploadBtnVis
        {
            get => _uploadBtnVis;
            set
            {
                _uploadBtnVis = value;
                OnPropertyChanged();
            }
        }

        public Visibility ShareBtnVis
        {
            get => _shareBtnVis;
            set
            {
                _shareBtnVis = value;
                OnPropertyChanged();
            }
        }

        public Visibility RenameBtnVis
        {
            get => _renameBtnVis;
            set
            {
                _renameBtnVis = value;
                OnPropertyChanged();
            }
        }

        public Visibility DeleteBtnVis
        {
            get => _deleteBtnVis;
            set
            {
                _deleteBtnVis = value;
                OnPropertyChanged();
            }
        }

        public Visibility RedDotVis
        {
            get => _redDotVis;
            set
            {
                _redDotVis = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Assigning this property raises notification and nothing else. Loading the row into the
        /// editor happens only when HotKeySelectionChangedCommand runs LoadHotKeyOnUI.
        /// </summary>
        public GameHotKeyRowView HotKeyRowView
        {
            get => _hotKeyRowView;
            set
            {
                _hotKeyRowView = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Replacing the whole collection notifies bindings. The methods below edit the existing
        /// instance in place, so a bound list keeps the same source.
        /// </summary>
        public ObservableCollection<GameHotKeyRowView> HotKeyRowViewCollection
        {
            get => _hotKeyRowViewCollection;
            set
            {
                _hotKeyRowViewCollection = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The owning select view model. It is set by Init and is null until then.
        /// </summary>
        public GameHotKeySelectViewModel GameHotKeySelectVM { get; set; }

        /// <summary>
        /// These getters build a new RelayCommand on every read. A binding keeps whichever instance
        /// it read first.
        /// </summary>
        public RelayCommand ShowSearchBarCommand => new RelayCommand(ExecuteShowSearchBarCommand);

        public RelayCommand LocationCommand => new RelayCommand(ExecuteLocationCommand);
        public RelayCommand SearchStartedCommand => new RelayCommand(ExecuteSearchStartedCommand);
        public RelayCommand HotKeySelectionChangedCommand => new RelayCommand(ExecuteHotKeySelectionChangedCommand);
        public RelayCommand PreviewMouseDownCommand => new RelayCommand(ExecutePreviewMouseDownCommand);
        #endregion Properties

        #region Ctor

        /// <summary>
        /// The settings red dot stays hidden across runs once the flag has been saved to
        /// RedDotTipCache by a SETTING click.
        /// </summary>
        public GameHotKeyListViewModel()
        {
            if (GlobalConfigHelper.Instance.SettingsModel.RedDotTipCache.Contains("HOT_KEY_ADV_SET_RED_DOT_FLAG"))
            {
                RedDotVis = Visibility.Collapsed;
            }
        }

        #endregion Ctor
        #region Commands
        public RelayCommand BtnClickCommand => new RelayCommand(ExecuteBtnClickCommand);

        /// <summary>
        /// Handles the toolbar buttons. The command parameter must be a HotKeyCmdClickTypes value,
        /// because the direct cast throws for any other type or for null. DELETE passes the
        /// selected view itself. UPLOAD, SHARE, RENAME and VIEW pass its DataContext as a
        /// GameHotKeyRowViewModel, which is null if the DataContext has another type.
        /// </summary>
        private async void ExecuteBtnClickCommand(object obj)
        {
            var clickTypes = (HotKeyCmdClickTypes)obj;
            GameHotKeyRowViewModel vm;
            switch (clickTypes)
            {
                case HotKeyCmdClickTypes.ADDNEW:
                    await (GameHotKeySelectVM?.AddNewHotKey());
                    break;

                // Every action that works on a row stops when nothing is selected. ADDNEW and
                // SETTING run without a selection.
                case HotKeyCmdClickTypes.DELETE:
                    if (HotKeyRowView == null) return;
                    GameHotKeySelectVM?.DeleteHotKey(HotKeyRowView);
                    break;

                case HotKeyCmdClickTypes.UPLOAD:
                    if (HotKeyRowView == null) return;
                    vm = HotKeyRowView.DataContext as GameHotKeyRowViewModel;
                    await (GameHotKeySelectVM?.UploadHotKey(vm));
                    break;

                case HotKeyCmdClickTypes.SHARE:
                    if (HotKeyRowView == null) return;
                    vm = HotKeyRowView.DataContext as GameHotKeyRowViewModel;
                    GameHotKeySelectVM?.ShareHotKey(vm);
                    break;

                case HotKeyCmdClickTypes.RENAME:
                    if (HotKeyRowView == null) return;
                    vm = HotKeyRowView.DataContext as GameHotKeyRowViewModel;
                    GameHotKeySelectVM?.RenameHotKey(vm);
                    break;

                case HotKeyCmdClickTypes.VIEW:
                    if (HotKeyRowView == null) return;
                    vm = HotKeyRowView.DataContext as GameHotKeyRowViewModel;
                    GameHotKeySelectVM?.ViewHotKey(vm);
                    break;

                // The red dot flag is added and saved only on the first settings click. Later
                // clicks see the flag in RedDotTipCache and skip the write to disk.
                case HotKeyCmdClickTypes.SETTING:
                    GameHotKeySelectVM?.SettingHotKey();
                    if (!GlobalConfigHelper.Instance.SettingsModel.RedDotTipCache.Contains("HOT_KEY_ADV_SET_RED_DOT_FLAG"))
                    {
                        GlobalConfigHelper.Instance.SettingsModel.RedDotTipCache.Add("HOT_KEY_ADV_SET_RED_DOT_FLAG");
                        RedDotVis = Visibility.Collapsed;
                        GlobalConfigHelper.Instance.Save();
                    }
                    break;
                case HotKeyCmdClickTypes.COPY:
                    break;
                case HotKeyCmdClickTypes.PASTE:
                    break;
                case HotKeyCmdClickTypes.IMPORT:
                    break;
                case HotKeyCmdClickTypes.EXPORT:
                    break;

            }
        }
        /// <summary>
        /// Marks right-button presses as handled. WPF handlers that skip handled events then do not
        /// react to them, so a right click takes no normal action on the list.
        /// </summary>
        private void ExecutePreviewMouseDownCommand(object obj)
        {
            if (obj is not System.Windows.Input.MouseButtonEventArgs e) return;
            if (e.RightButton == MouseButtonState.Pressed)
                e.Handled = true;
        }
        /// <summary>
        /// The list's selection change is forwarded as-is. LoadHotKeyOnUI reads HotKeyRowView, so
        /// the binding must update that property before this command runs.
        /// </summary>
        private void ExecuteHotKeySelectionChangedCommand(object obj)
        {
            LoadHotKeyOnUI();
        }
        /// <summary>
        /// Search reorders the rows instead of hiding them. Every row stays in the list and the
        /// matching rows move to the top. Empty search text, or an argument of another type, leaves
        /// the order unchanged.
        /// </summary>
        private void ExecuteSearchStartedCommand(object obj)
        {
            if (obj is not HandyControl.Data.FunctionEventArgs<string> e || string.IsNullOrEmpty(e.Info))
                return;
            // The key is a bool, and false sorts before true, so the stable OrderBy puts
            // non-matches first. Matching uses string.Contains, which is ordinal and
            // case-sensitive. A row with an empty name never matches.
            var filteredCollection = HotKeyRowViewCollection.OrderBy(x =>
            {
                var rowVm = x.DataContext as GameHotKeyRowViewModel;
                return !string.IsNullOrEmpty(rowVm.HotKeyName) && rowVm.HotKeyName.Contains(e.Info);
            }).ToList();
            // Reversing brings matches to the top but also flips the order inside each group. For
            // rows A, B(match), C, D(match), OrderBy gives A, C, B, D, and Reverse gives D, B, C,
            // A.
            filteredCollection.Reverse();
            // Clearing the collection can make a bound list drop its selection and write null back
            // into HotKeyRowView. The saved view is assigned again after the rows are re-added.
            var temp = HotKeyRowView;
            HotKeyRowViewCollection.Clear();
            foreach (var item in filteredCollection)
            {
                HotKeyRowViewCollection.Add(item);
            }
            HotKeyRowView = temp;
            // Brings the first row into view. That row is a match whenever any row matches the
            // search text.
            var first = HotKeyRowViewCollection.FirstOrDefault();
            if (first == null) return;
            ScrollIntoViewRequested?.Invoke(this, new ScrollIntoViewEventArgs { Item = first });
        }
        /// <summary>
        /// Toggles the search bar. While the bar is open, the button shows the close icon instead
        /// of the search icon.
        /// </summary>
        private void ExecuteShowSearchBarCommand(object obj)
        {
            SearchControlVis = SearchControlVis == System.Windows.Visibility.Visible
                ? System.Windows.Visibility.Collapsed
                : System.Windows.Visibility.Visible;
            SearchGeo = SearchControlVis == System.Windows.Visibility.Visible
                ? (System.Windows.Media.Geometry)System.Windows.Application.Current.FindResource(
                    "closeIcon")
                : (System.Windows.Media.Geometry)System.Windows.Application.Current.FindResource(
                    "TG_SEARCH_SVG");
            // Opening the bar starts with empty text. Closing it leaves the last text and the
            // current row order in place.
            if (SearchControlVis == System.Windows.Visibility.Visible) SeartchText = string.Empty;
        }
        /// <summary>
        /// Puts the search bar back in its closed state with an empty query. It does not restore
        /// the row order that an earlier search changed.
        /// </summary>
        public void DefualtSearchStyle()
        {
            SearchGeo = (System.Windows.Media.Geometry)System.Windows.Application.Current.FindResource("TG_SEARCH_SVG");
            SearchControlVis = System.Windows.Visibility.Collapsed;
            SeartchText = string.Empty;
        }
        /// <summary>
        /// Gives the file curFileName the name srcFileName inside the USER keys folder. Any file
        /// that already holds srcFileName is first moved to the name CheckSameFileNameAndRevise
        /// returns, and the row that owned it is updated to that new name.
        /// </summary>
        private async System.Threading.Tasks.Task LoaclFileReplaceCheck(string srcFileName, string curFileName, GameHotKeyRowViewModel curVm)
        {
            ConnectManagerWindow mWindow = GameHotKeySelectVM.DevMainWnd.ConnectMain;
            GameHotkeyConstant.KEYS_FLAG KEYS = GameHotkeyConstant.KEYS_FLAG.USER;
            string keyName;
            // When no device is connected or the serial is empty, keyName is "", and GetKeysPath
            // receives an empty key name; otherwise it is the serial with '.' and ':' replaced by
            // '_', as GameHotkeyValue names the folder. The same selection is repeated in Select
            // and in both branches of LoadHotKeyOnUI.
            if (!GameHotKeySelectVM.DevMainWnd.IsDeviceConnected() ||
                string.IsNullOrEmpty(GameHotKeySelectVM.DevMainWnd?.DevViewModel?.DevModel?.DevSerial))
                keyName = "";
            else
                keyName = GameHotKeySelectVM.DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_");
            // Folder, source and target all share one HOTKEY_FILE_SUFFIX. For example, if
            // srcFileName is P and curFileName is F, the file F plus suffix ends up as P plus
            // suffix.
            string folder = GameHotkeyConstant.GetKeysPath(mWindow, KEYS, keyName);
            string newFileName = GameHotKeySelectVM.CheckSameFileNameAndRevise(folder, srcFileName, GameHotkeyConstant.HOTKEY_FILE_SUFFIX);

            string srcFilePath = folder + System.IO.Path.DirectorySeparatorChar + srcFileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
            string newFilePath = folder + System.IO.Path.DirectorySeparatorChar + newFileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
            string curFilePath = folder + System.IO.Path.DirectorySeparatorChar + curFileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;

            // The existing source file must be moved out first. Otherwise the second File.Move
            // would find its target already present and throw an IOException.
            if (System.IO.File.Exists(srcFilePath))
            {
                GameHotKeyRowViewModel oldVm = await GetViewModelByFileName(srcFileName);
                if (oldVm != null)
                {
                    // The displaced row's model gets the new name, so later lookups by file name
                    // still reach the file it owns. This happens only if GetViewModelByFileName
                    // finds that row in the list.
                    oldVm.GameHotKeyRowModel.fileName = newFileName;
                }
                System.IO.File.Move(srcFilePath, newFilePath);
            }

            // If the current file does not exist, nothing is renamed. Any move of a source file
            // that already happened above is kept.
            if (System.IO.File.Exists(curFilePath))
            {
                if (curVm != null)
                {
                    curVm.GameHotKeyRowModel.fileName = srcFileName;
                }
                System.IO.File.Move(curFilePath, srcFilePath);
            }
        }
        /// <summary>
        /// Scrolls back to the current selection. If nothing is selected, handlers receive a null
        /// Item.
        /// </summary>
        private void ExecuteLocationCommand(object obj)
        {
            ScrollIntoViewRequested?.Invoke(this, new ScrollIntoViewEventArgs { Item = HotKeyRowView });
        }




        #endregion Commands

        #region Methods

        /// <summary>
        /// Returns the view model of the first row whose model fileName exactly equals fileName,
        /// using ordinal, case-sensitive comparison. It returns null for an empty collection, an
        /// empty name or no match.
        /// </summary>
        public async System.Threading.Tasks.Task<GameHotKeyRowViewModel> GetViewModelByFileName(string fileName)
        {
            if (HotKeyRowViewCollection == null || HotKeyRowViewCollection.Count == 0) return null;
            if (string.IsNullOrEmpty(fileName)) return null;
            // The search runs through the application dispatcher, so the collection is read on the
            // thread that owns it even when this method is called from another thread.
            var hasItem = await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                return HotKeyRowViewCollection.FirstOrDefault(x =>
                {
                    var vm = x.DataContext as GameHotKeyRowViewModel;
                    return vm != null && !string.IsNullOrEmpty(vm.GameHotKeyRowModel.fileName) &&
                           vm.GameHotKeyRowModel.fileName.Equals(fileName);
                });
            });

            if (hasItem == null) return null;
            return hasItem.DataContext as GameHotKeyRowViewModel;
        }
        /// <summary>
        /// Clears the selection first, in every case, so each Select method passes through a null
        /// selection before the new row is set. When the list is empty, it switches the owner to
        /// the NO_DATA page and returns false.
        /// </summary>
        private bool CheckEmptyHotKey()
        {
            HotKeyRowView = null;
            if (HotKeyRowViewCollection == null || HotKeyRowViewCollection.Count == 0)
            {
                GameHotKeySelectVM.ChangeHotKeyPages(HotKeyMsgTypes.NO_DATA);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Selects the first row, or leaves the selection null and shows the NO_DATA page when the
        /// list is empty.
        /// </summary>
        public void SelectDefault()
        {
            if (!CheckEmptyHotKey()) return;

            GameHotKeyRowView hotkey = HotKeyRowViewCollection.FirstOrDefault();

            HotKeyRowView = hotkey;
        }
        /// <summary>
        /// Selects the row whose file name matches exactly. If no row matches, including when
        /// fileName is null, it falls back to the first row.
        /// </summary>
        public async System.Threading.Tasks.Task SelectByFileName(string fileName)
        {
            if (!CheckEmptyHotKey()) return;
            var hasItem = await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                return HotKeyRowViewCollection.FirstOrDefault(x =>
                {
                    var vm = x.DataContext as GameHotKeyRowViewModel;
                    return vm != null && !string.IsNullOrEmpty(vm.GameHotKeyRowModel.fileName) &&
                           vm.GameHotKeyRowModel.fileName.Equals(fileName);
                });
            });

            if (hasItem == null)
            {
                SelectDefault();
                return;
            }

            // Only the first match found by SelectByFileName or SelectById in this instance is
            // delayed by 500 ms before it is assigned. Later matches are assigned at once.
            if (!_isInited)
            {
                await System.Threading.Tasks.Task.Delay(500);
                _isInited = true;
            }
            HotKeyRowView = hasItem;
        }
        /// <summary>
        /// Works like SelectByFileName but matches on the model's id. A row with no
        /// GameHotKeyRowViewModel gives a null comparison, which is false, so that row is skipped.
        /// </summary>
        public async System.Threading.Tasks.Task SelectById(int id)
        {
            if (!CheckEmptyHotKey()) return;
            var hasItem = await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                return HotKeyRowViewCollection.FirstOrDefault(x =>
                {
                    var vm = x.DataContext as GameHotKeyRowViewModel;
                    return vm?.GameHotKeyRowModel.id == id;
                });
            });

            if (hasItem == null)
            {
                SelectDefault();
                return;
            }
            if (!_isInited)
            {
                await System.Threading.Tasks.Task.Delay(500);
                _isInited = true;
            }
            HotKeyRowView = hasItem;
        }
        /// <summary>
        /// Selects by position without going through CheckEmptyHotKey, so the current selection is
        /// not cleared. The index must lie from 0 to Count - 1, or the indexer throws
        /// ArgumentOutOfRangeException. An empty list is skipped without error.
        /// </summary>
        public void SelectByIndex(int index)
        {
            if (HotKeyRowViewCollection != null && HotKeyRowViewCollection.Count > 0)
            {
                GameHotKeyRowView hotkeyView = HotKeyRowViewCollection[index];
                if (hotkeyView != null)
                {
                    HotKeyRowView = hotkeyView;
                }
            }
        }
        /// <summary>
        /// Finds the file named fileType in the keys folder for type, reads the id stored in it,
        /// and selects the row with that id.
        /// </summary>
        public async System.Threading.Tasks.Task Select(GameHotkeyConstant.KEYS_FLAG type, string fileType)
        {
            ConnectManagerWindow mWindow = GameHotKeySelectVM.DevMainWnd.ConnectMain;
            GameHotkeyConstant.KEYS_FLAG KEYS = type;
            string keyName;
            if (!GameHotKeySelectVM.DevMainWnd.IsDeviceConnected() ||
                string.IsNullOrEmpty(GameHotKeySelectVM.DevMainWnd?.DevViewModel?.DevModel?.DevSerial))
                keyName = "";
            else
                keyName = GameHotKeySelectVM.DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_");
            string keysPath = GameHotkeyConstant.GetKeysPath(mWindow, KEYS, keyName);
            string file = keysPath + System.IO.Path.DirectorySeparatorChar + fileType + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;

            // The id stays 0 when the file is missing, when readFileContent returns null, or when
            // ParseInt falls back to its default. SelectById(0) then picks a row with id 0 if
            // there is one, and otherwise the first row.
            int id = 0;
            if (System.IO.File.Exists(file))
            {
                // GameHotkeyValue is disposed by the using block once the file content has been
                // read.
                using (GameHotkeyValue hotkeyValue = new GameHotkeyValue(GameHotKeySelectVM.DevMainWnd, file, false))
                {
                    var model = hotkeyValue.readFileContent(file, false);
                    if (model != null)
                    {
                        id = StringHelper.ParseInt(model.id, 0);
                    }
                }
            }

            await SelectById(id);
        }

        /// <summary>
        /// This is async void, so callers cannot await it, and an exception thrown after the
        /// LocalFileReplaceCheck await goes to the dispatcher rather than to the caller. It loads
        /// the selected row into GameHotKeyMainWnd according to GameHotKeySelectVM.HotKeyTypes.
        /// </summary>
        public async void LoadHotKeyOnUI()
        {
            if (HotKeyRowView == null)
            {
                HotKeyName = string.Empty;
                return;
            }
            GameHotKeyRowViewModel vm = HotKeyRowView.DataContext as GameHotKeyRowViewModel;
            // The title and scroll request are updated before any file work. The view model is
            // taken with as, so a row whose DataContext has another type throws a
            // NullReferenceException here.
            ChangeTitleContent(vm.GameHotKeyRowModel.isVip == 1, vm.HotKeyName);
            ScrollIntoViewRequested?.Invoke(this, new ScrollIntoViewEventArgs { Item = HotKeyRowView });
            switch (GameHotKeySelectVM.HotKeyTypes)
            {
                case HotKeyTypes.Official:
                    GameHotKeySelectVM.GameHotKeyMainWnd.SavedFileName = GameHotKeySelectVM.SelectOfficialName;
                    GameHotKeySelectVM.GameHotKeyMainWnd.ScriptDescription = vm.HotKeyName;
                    // The replacement works on escaped text, not line breaks. Each four-character
                    // sequence backslash, r, backslash, n becomes two backslashes followed by n,
                    // and a null or empty explanation becomes an empty string.
                    GameHotKeySelectVM.GameHotKeyMainWnd.ScriptExplain = string.IsNullOrEmpty(vm.GameHotKeyRowModel.scriptExplain)? string.Empty : vm.GameHotKeyRowModel.scriptExplain.Replace("\\r\\n", "\\\\n");
                    GameHotKeySelectVM.GameHotKeyMainWnd.ScriptId = vm.GameHotKeyRowModel.id.ToString();
                    GameHotKeySelectVM.GameHotKeyMainWnd.OfficialKey = true;
                    GameHotKeySelectVM.GameHotKeyMainWnd.PrivateKey = false;
                    GameHotKeySelectVM.GameHotKeyMainWnd.VipUse = vm.GameHotKeyRowModel.isVip == 1;
                    GameHotKeySelectVM.GameHotKeyMainWnd.NeedNew = true;
                    GameHotKeySelectVM.GameHotKeyMainWnd.StorageFileHotkeys = vm.GameHotKeyRowModel.HotKey;
                    GameHotKeySelectVM.GameHotKeyMainWnd.NeedForceClose = true;
                    GameHotKeySelectVM.GameHotKeyMainWnd.doStartReset(false, false);

                    ConnectManagerWindow mWindow = GameHotKeySelectVM.DevMainWnd.ConnectMain;
                    GameHotkeyConstant.KEYS_FLAG K1 = GameHotkeyConstant.KEYS_FLAG.USER;
                    string keyName;
                    if (!GameHotKeySelectVM.DevMainWnd.IsDeviceConnected() ||
                        string.IsNullOrEmpty(GameHotKeySelectVM.DevMainWnd?.DevViewModel?.DevModel?.DevSerial))
                        keyName = "";
                    else
                        keyName = GameHotKeySelectVM.DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_");
                    string keysPath = GameHotkeyConstant.GetKeysPath(mWindow, K1, keyName);
                    // The official slot file in the user folder is deleted before
                    // doHandlerForSave, so the save writes a fresh file for the selected official
                    // layout. As in toolForSaveAll, a members-only layout is saved (and so put in
                    // force) only for a member; otherwise the slot keeps the earlier pick.
                    string officialFile = keysPath + System.IO.Path.DirectorySeparatorChar + GameHotKeySelectVM.SelectOfficialName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
                    bool canSave = !GameHotKeySelectVM.GameHotKeyMainWnd.VipUse || AppCenterConstant.checkIsVip(GameHotKeySelectVM.GameHotKeyMainWnd);
                    if (canSave && System.IO.File.Exists(officialFile)) System.IO.File.Delete(officialFile);

                    if (canSave) GameHotKeySelectVM.GameHotKeyMainWnd.doHandlerForSave(false, false);

                    // The row's new-layout red dot is cleared only once. The same call stores the
                    // layout through saveToOfficial, whether or not canSave allowed the save
                    // above.
                    if (vm.NewHotKeyTipRedDotVis == Visibility.Visible)
                    {
                        vm.NewHotKeyTipRedDotVis = Visibility.Collapsed;
                        GameHotKeySelectVM.GameHotKeyMainWnd.SavedFileObject.saveToOfficial(vm.GameHotKeyRowModel.HotKey);
                    }
                    break;

                // Local rows take one of two paths. When IsShowCurAppHotKeys is true, the row is
                // loaded as the current app's layout and may be renamed to the package name.
                // Otherwise the row's file and folder are recorded as the layout in use.
                case HotKeyTypes.Local:
                    if (GameHotKeySelectVM.IsShowCurAppHotKeys)
                    {
                        GameHotKeySelectVM.GameHotKeyMainWnd.SavedFileName = vm.GameHotKeyRowModel.fileName;
                        GameHotKeySelectVM.GameHotKeyMainWnd.ScriptDescription = vm.HotKeyName;
                        GameHotKeySelectVM.GameHotKeyMainWnd.ScriptExplain = string.IsNullOrEmpty(vm.GameHotKeyRowModel.scriptExplain) ? string.Empty : vm.GameHotKeyRowModel.scriptExplain.Replace("\\r\\n", "\\\\n");
                        GameHotKeySelectVM.GameHotKeyMainWnd.ScriptId = vm.GameHotKeyRowModel.id.ToString();
                        GameHotKeySelectVM.GameHotKeyMainWnd.OfficialKey = false;
                        GameHotKeySelectVM.GameHotKeyMainWnd.PrivateKey = false;
                        GameHotKeySelectVM.GameHotKeyMainWnd.NeedForceClose = false;
                        GameHotKeySelectVM.GameHotKeyMainWnd.VipUse = vm.GameHotKeyRowModel.isVip == 1; ;
                        GameHotKeySelectVM.GameHotKeyMainWnd.NeedNew = vm.GameHotKeyRowModel.isNewOrUpdate == 1;
                        GameHotKeySelectVM.GameHotKeyMainWnd.StorageFileHotkeys = vm.GameHotKeyRowModel.HotKey;
                        // A row that is not new or updated and is not yet named after the package,
                        // ignoring case, gets its file renamed to PackageName. Any other file
                        // already using that name is moved aside first. For example, a row with
                        // file F and package P ends with file P before doResetWork runs.
                        if (!GameHotKeySelectVM.GameHotKeyMainWnd.NeedNew && !vm.GameHotKeyRowModel.fileName.Equals(GameHotKeySelectVM.PackageName, StringComparison.OrdinalIgnoreCase))
                        {
                            await this.LoaclFileReplaceCheck(GameHotKeySelectVM.PackageName, vm.GameHotKeyRowModel.fileName, vm);
                            // This assignment repeats what LoaclFileReplaceCheck already did to
                            // the model when the file existed. It also sets the name when the file
                            // was missing and nothing was moved.
                            vm.GameHotKeyRowModel.fileName = GameHotKeySelectVM.PackageName;
                            GameHotKeySelectVM.GameHotKeyMainWnd.SavedFileName = vm.GameHotKeyRowModel.fileName;
                            GameHotKeySelectVM.GameHotKeyMainWnd.doResetWork(false, false, false);
                        }
                        else
                        {
                            GameHotKeySelectVM.GameHotKeyMainWnd.doResetWork(false, false, false);
                        }
                    }
                    else
                    {
                        // saveUseDownloadKeyFile receives both the file name and the folder. This
                        // branch alone also passes the row's keyImage as ScriptImage, and it
                        // always sets NeedNew to false.
                        GameHotKeySelectVM.DevMainWnd.MobileSettingValue.saveUseDownloadKeyFile(vm.GameHotKeyRowModel.fileName, vm.GameHotKeyRowModel.folder);
                        GameHotKeySelectVM.GameHotKeyMainWnd.SavedFileName = vm.GameHotKeyRowModel.fileName;
                        GameHotKeySelectVM.GameHotKeyMainWnd.ScriptDescription = vm.HotKeyName;
                        GameHotKeySelectVM.GameHotKeyMainWnd.ScriptExplain = string.IsNullOrEmpty(vm.GameHotKeyRowModel.scriptExplain) ? string.Empty : vm.GameHotKeyRowModel.scriptExplain.Replace("\\r\\n", "\\\\n");
                        GameHotKeySelectVM.GameHotKeyMainWnd.ScriptId = vm.GameHotKeyRowModel.id.ToString();
                        GameHotKeySelectVM.GameHotKeyMainWnd.OfficialKey = false;
                        GameHotKeySelectVM.GameHotKeyMainWnd.PrivateKey = false;
                        GameHotKeySelectVM.GameHotKeyMainWnd.NeedForceClose = false;
                        GameHotKeySelectVM.GameHotKeyMainWnd.VipUse = vm.GameHotKeyRowModel.isVip == 1; ;
                        GameHotKeySelectVM.GameHotKeyMainWnd.NeedNew = false;
                        GameHotKeySelectVM.GameHotKeyMainWnd.ScriptImage = vm.GameHotKeyRowModel.keyImage;
                        GameHotKeySelectVM.GameHotKeyMainWnd.StorageFileHotkeys = vm.GameHotKeyRowModel.HotKey;
                        GameHotKeySelectVM.GameHotKeyMainWnd.doResetWork(false, false, false);
                    }

                    break;
                // Cloud rows are saved under SelectCloudName, marked as private, and forced new,
                // as in the official case.
                case HotKeyTypes.Cloud:
                    GameHotKeySelectVM.GameHotKeyMainWnd.SavedFileName = GameHotKeySelectVM.SelectCloudName;
                    GameHotKeySelectVM.GameHotKeyMainWnd.ScriptDescription = vm.HotKeyName;
                    GameHotKeySelectVM.GameHotKeyMainWnd.ScriptExplain = string.IsNullOrEmpty(vm.GameHotKeyRowModel.scriptExplain) ? string.Empty : vm.GameHotKeyRowModel.scriptExplain.Replace("\\r\\n", "\\\\n");
                    GameHotKeySelectVM.GameHotKeyMainWnd.ScriptId = vm.GameHotKeyRowModel.id.ToString();
                    GameHotKeySelectVM.GameHotKeyMainWnd.OfficialKey = false;
                    GameHotKeySelectVM.GameHotKeyMainWnd.PrivateKey = true;
                    GameHotKeySelectVM.GameHotKeyMainWnd.VipUse = vm.GameHotKeyRowModel.isVip == 1;
                    GameHotKeySelectVM.GameHotKeyMainWnd.NeedNew = true;
                    GameHotKeySelectVM.GameHotKeyMainWnd.NeedForceClose = true;
                    GameHotKeySelectVM.GameHotKeyMainWnd.StorageFileHotkeys = vm.GameHotKeyRowModel.HotKey;
                    GameHotKeySelectVM.GameHotKeyMainWnd.doStartReset(false, false);

                    ConnectManagerWindow mWindow1 = GameHotKeySelectVM.DevMainWnd.ConnectMain;
                    // Cloud layouts go to the USER folder, as official ones do. The stale file
                    // there is deleted before the save; both keep toolForSaveAll's member check.
                    GameHotkeyConstant.KEYS_FLAG K2 = GameHotkeyConstant.KEYS_FLAG.USER;
                    string keyName1;
                    if (!GameHotKeySelectVM.DevMainWnd.IsDeviceConnected() ||
                        string.IsNullOrEmpty(GameHotKeySelectVM.DevMainWnd?.DevViewModel?.DevModel?.DevSerial))
                        keyName1 = "";
                    else
                        keyName1 = GameHotKeySelectVM.DevMainWnd?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_");
                    string keysPath2 = GameHotkeyConstant.GetKeysPath(mWindow1, K2, keyName1);
                    string cloudFile = keysPath2 + System.IO.Path.DirectorySeparatorChar + GameHotKeySelectVM.SelectCloudName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
                    bool canSaveCloud = !GameHotKeySelectVM.GameHotKeyMainWnd.VipUse || AppCenterConstant.checkIsVip(GameHotKeySelectVM.GameHotKeyMainWnd);
                    if (canSaveCloud && System.IO.File.Exists(cloudFile)) System.IO.File.Delete(cloudFile);

                    if (canSaveCloud) GameHotKeySelectVM.GameHotKeyMainWnd.doHandlerForSave(false, false);
                    break;
            }
        }

        /// <summary>
        /// Sets the title and shows the member icon only when isVip is true.
        /// </summary>
        public void ChangeTitleContent(bool isVip, string title)
        {
            VipIconVis = isVip ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            HotKeyName = title;
        }
        /// <summary>
        /// Sets which action buttons are shown for the list type. Official hides all six. Cloud
        /// keeps only Rename and Delete. Local, and any value not listed, shows all of them except
        /// View, which is hidden in every case.
        /// </summary>
        public void ChangeHandleBtnsVis(HotKeyTypes hotKeyTypes)
        {
            switch (hotKeyTypes)
            {
                case HotKeyTypes.Official:
                    AddNewBtnVis = System.Windows.Visibility.Collapsed;
                    ViewBtnVis = System.Windows.Visibility.Collapsed;
                    UploadBtnVis = System.Windows.Visibility.Collapsed;
                    ShareBtnVis = System.Windows.Visibility.Collapsed;
                    RenameBtnVis = System.Windows.Visibility.Collapsed;
                    DeleteBtnVis = System.Windows.Visibility.Collapsed;
                    break;
                // The default label shares the Local block, so an unlisted HotKeyTypes value gets
                // the full local button set.
                case HotKeyTypes.Local:
                default:
                    AddNewBtnVis = System.Windows.Visibility.Visible;
                    ViewBtnVis = System.Windows.Visibility.Collapsed;
                    UploadBtnVis = System.Windows.Visibility.Visible;
                    ShareBtnVis = System.Windows.Visibility.Visible;
                    RenameBtnVis = System.Windows.Visibility.Visible;
                    DeleteBtnVis = System.Windows.Visibility.Visible;
                    break;
                case HotKeyTypes.Cloud:
                    AddNewBtnVis = System.Windows.Visibility.Collapsed;
                    ViewBtnVis = System.Windows.Visibility.Collapsed;
                    UploadBtnVis = System.Windows.Visibility.Collapsed;
                    ShareBtnVis = System.Windows.Visibility.Collapsed;
                    RenameBtnVis = System.Windows.Visibility.Visible;
                    DeleteBtnVis = System.Windows.Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Removes the view on the dispatcher thread and waits for it to finish. A null view, or
        /// one not in the list, leaves the collection unchanged. Removing the selected view does
        /// not clear HotKeyRowView.
        /// </summary>
        public void RemoveView(GameHotKeyRowView view)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (view != null && HotKeyRowViewCollection != null && HotKeyRowViewCollection.Count > 0)
                {
                    if (HotKeyRowViewCollection.Contains(view))
                    {
                        HotKeyRowViewCollection.Remove(view);
                    }
                }
            });
        }
        /// <summary>
        /// Empties the list on the dispatcher thread, waiting for it to finish. HotKeyRowView is
        /// left as it was.
        /// </summary>
        public void RemoveAllView()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (HotKeyRowViewCollection != null)
                {
                    HotKeyRowViewCollection.Clear();
                }
            });

        }
        /// <summary>
        /// Links the owning view model. Call this before any command or Select method that
        /// dereferences GameHotKeySelectVM.
        /// </summary>
        public void Init(GameHotKeySelectViewModel gameHotKeySelectViewModel)
        {
            GameHotKeySelectVM = gameHotKeySelectViewModel;
        }

        #endregion Methods
    }
}
