/*
 * Code-behind for a hotkey-library picker with four tabs (official, local, download, cloud), a
 * list of rows, a loading or empty panel, and success or error tips. Messenger tokens route to
 * callbacks. Tab changes run ChangeUIByTabSelect, which swaps the view model's active list, sets
 * which buttons show and restores a remembered row. Row changes run ChangeListSelectByItem, which
 * asks the view model to load that row's keys. The KeySelectViewModel created in the constructor
 * and oldRowView are the shared state. StartLoadAnimation shows the loading image, and
 * EndLoadAnimation then shows either the list or an empty-state tip, depending on whether the
 * active list has rows.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.GameHotKey.Widget.KeysList
{
    public partial class KeySelectView : UserControl
    {
        /// <summary>
        /// The row whose keys were last loaded. It is handed to the local-library loader as the
        /// previous row, and it is set to null when the active list is empty.
        /// </summary>
        ListRowView oldRowView = null;

        /// <summary>
        /// Row height used while the loading or empty panel shows. With Auto the row sizes to its
        /// content, and the value 0 is ignored.
        /// </summary>
        GridLength _autoGridHeigth;
        public GridLength AutoGridHeigth
        {
            get
            {
                return _autoGridHeigth;
            }
        }

        /// <summary>
        /// Row height used once the list has rows. A Star value of 1 lets the row take the
        /// remaining space.
        /// </summary>
        GridLength _starGridHeigth;
        public GridLength StarGridHeigth
        {
            get
            {
                return _starGridHeigth;
            }
        }

        public KeySelectView()
        {
            InitializeComponent();

            // Each registration binds a string token to a callback, and the object sent with that
            // token arrives as the callback's argument. ChangeTab and ListBoxSelect ignore their
            // payload and read the controls' current selection instead.
            Messenger.Default.Register<object>(this, "ChangeTab", KeysTabControlSelectionChangedCallBack);
            Messenger.Default.Register<object>(this, "ListBoxSelect", KeyListBoxSelectionChangedCallBack);
            // These two tokens expect an int index or null; null leaves nothing selected.
            Messenger.Default.Register<object>(this, "InitTabSelect", InitTabSelectCallBack);
            Messenger.Default.Register<object>(this, "InitListSelect", InitListSelectCallBack);

            Messenger.Default.Register<object>(this, "StartLoadAnimation", StartLoadAnimationCallBack);
            Messenger.Default.Register<object>(this, "EndLoadAnimation", EndLoadAnimationCallBack);

            Messenger.Default.Register<object>(this, "ShowTip", ShowTipCallBack);
            Messenger.Default.Register<object>(this, "NoNeedTip", NoNeedTipBack);


            //热键管理设置管理页面模块 ViewModel 与  View 的 DataContext进行绑定
            this.DataContext = new KeyListViewModel.KeySelectViewModel();

            // Both heights are built once here, and the getters only hand them back.
            _autoGridHeigth = new GridLength(0, GridUnitType.Auto);
            _starGridHeigth = new GridLength(1, GridUnitType.Star);

            // The help tip is shown only while this setting reads as null or empty. NoNeedTipBack
            // is where a value is written under the same key.
            string showTabUserHelpTip = Common.SettingValue.getInstance().getSettingValue("KEY_SELECTED_USER_HELP_TIP");
            if (string.IsNullOrEmpty(showTabUserHelpTip))
            {
                UserHelpTip.Visibility = Visibility.Visible;
            }
        }


        #region 操作库自选中切换
        /// <summary>
        /// Dismisses the help tip. The payload is ignored; a value is stored so that later
        /// constructions read a non-empty setting, and the tip is hidden now.
        /// </summary>
        private void NoNeedTipBack(object obj)
        {
            Common.SettingValue.getInstance().saveSettingValue("KEY_SELECTED_USER_HELP_TIP", 0);
            UserHelpTip.Visibility = Visibility.Collapsed;
        }


        /// <summary>
        /// Expects a payload of "text,flag,mode", for example "Saved,true,showPopTip", which
        /// becomes showPopTip("Saved", true). Splitting on commas means a text that contains a
        /// comma gives more than three parts and is dropped. A wrong part count or an unknown mode
        /// also does nothing.
        /// </summary>
        private void ShowTipCallBack(object obj)
        {
            if (String.IsNullOrEmpty(obj.ToString()))
            {
                return;
            }
            string[] arryMsgObj = obj.ToString().Split(',');
            if (arryMsgObj.Length == 3)
            {
                string text = arryMsgObj[0];
                bool isSuccess = Common.StringHelper.ParseBool(arryMsgObj[1]);
                string eventParam = arryMsgObj[2];
                switch (eventParam)
                {
                    case "showPopTip":

                        showPopTip(text, isSuccess);

                        break;

                    case "showFinalPopTip":

                        showFinalPopTip(text, isSuccess);

                        break;
                }
            }
        }

        /// <summary>
        /// Failures go to the view model's ErrorTip through ShowTempWnd and then stop. Successes go
        /// to the inline RespTipShow, which gets the text and is then shown.
        /// </summary>
        public void showPopTip(string text, bool isSuccess)
        {
            // The cast needs DataContext to be a KeySelectViewModel. The null check only covers an
            // unset DataContext.
            KeyListViewModel.KeySelectViewModel mainViewModel = (KeyListViewModel.KeySelectViewModel)DataContext;
            if (mainViewModel != null)
            {
                if (isSuccess == false)
                {
                    if ((mainViewModel.ErrorTip) != null)
                    {
                        (mainViewModel.ErrorTip).ShowTempWnd(text);
                    }
                    return;
                }
                else
                {
                    RespTipShow.setShowText(text, isSuccess);
                    RespTipShow.showTip();
                }
            }
        }

        /// <summary>
        /// Same routing as showPopTip, but it uses ShowNoModeWnd for failures and setShowFinalText
        /// for successes.
        /// </summary>
        public void showFinalPopTip(string text, bool isSuccess)
        {
            KeyListViewModel.KeySelectViewModel mainViewModel = (KeyListViewModel.KeySelectViewModel)DataContext;
            if (mainViewModel != null)
            {
                if (isSuccess == false)
                {
                    if ((mainViewModel.ErrorTip) != null)
                    {
                        (mainViewModel.ErrorTip).ShowNoModeWnd(text);
                    }
                    return;
                }
                else
                {
                    RespTipShow.setShowFinalText(text, isSuccess);
                    RespTipShow.showTip();
                }
            }
        }
        #endregion


        private void KeysTabControlSelectionChangedCallBack(object sender)
        {
            ChangeTabSelectByItem();
        }

        /// <summary>
        /// The loading panel shows first. ChangeListSelectByItem ends it only when a row is
        /// selected, so with no selection the panel stays until an EndLoadAnimation message
        /// arrives.
        /// </summary>
        private void KeyListBoxSelectionChangedCallBack(object sender)
        {
            StartLoadAnimation();
            ChangeListSelectByItem();
        }

        /// <summary>
        /// The tab is reset to -1 first so that assigning an index equal to the current one is
        /// still a change of selection on the TabControl.
        /// </summary>
        private void InitTabSelectCallBack(object sender)
        {
            KeysTabControl.SelectedIndex = -1;
            if (sender != null)
            {
                KeysTabControl.SelectedIndex = (int)sender;
            }
        }

        /// <summary>
        /// The worker thread only marshals back to the UI dispatcher. The selection and scroll
        /// therefore run later on the UI thread instead of inside the message that asked for them.
        /// EndLoadAnimation runs even when no index was sent.
        /// </summary>
        private void InitListSelectCallBack(object sender)
        {
            System.Threading.Thread _loadOldThread = new System.Threading.Thread(() =>
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (sender != null)
                    {
                        int index = (int)sender;
                        KeyListBox.SelectedIndex = index;
                        KeyListBox.ScrollIntoView(KeyListBox.SelectedItem);
                    }
                    EndLoadAnimation();
                }), null);
            });
            _loadOldThread.Start();
            _loadOldThread.IsBackground = true;
            _loadOldThread.Name = "EndLoadAnimationCallBackThread";
        }

        private void StartLoadAnimationCallBack(object sender)
        {
            StartLoadAnimation();
        }

        /// <summary>
        /// A null payload does nothing. Any other payload ends the animation, deferred through a
        /// worker thread and the dispatcher in the same way as InitListSelectCallBack.
        /// </summary>
        private void EndLoadAnimationCallBack(object sender)
        {
            if (sender != null)
            {
                System.Threading.Thread _loadOldThread = new System.Threading.Thread(() =>
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        EndLoadAnimation();
                    }), null);
                });
                _loadOldThread.Start();
                _loadOldThread.IsBackground = true;
                _loadOldThread.Name = "EndLoadAnimationCallBackThread";
            }
        }


        #region 内部方法
        // 改变Tab选择状态
        private void ChangeTabSelectByItem()
        {
            // With no tab selected, as right after InitTabSelect resets to -1, nothing changes.
            // Otherwise the TabItem's Name picks the library in ChangeUIByTabSelect.
            if (KeysTabControl.SelectedIndex != -1)
            {
                TabItem checkedCbx = (TabItem)KeysTabControl.SelectedItem;
                ChangeUIByTabSelect(checkedCbx.Name);
            }
        }

        // 改变选择的列表
        private void ChangeListSelectByItem()
        {
            // Runs only when a row is selected. The title and VIP icon state are copied from the
            // row control into the view model, and the preview image follows the row's view model.
            if(KeyListBox.SelectedIndex != -1)
            {
                KeyListViewModel.KeySelectViewModel dc = (KeyListViewModel.KeySelectViewModel)this.DataContext;
                TabItem checkedCbx = (TabItem)KeysTabControl.SelectedItem;
                ListRowView newRow = (ListRowView)KeyListBox.SelectedItem;

                dc.VipVisibility = newRow.VipIcon.Visibility;
                dc.ShowText = newRow.TitleShowTb.Text;
                ViewImage.Visibility = ((KeyListViewModel.ListRowViewModel)newRow.DataContext).ViewImageVisibility;

                // This order matters: the loader must receive the previous oldRowView before it is
                // overwritten with the new row. The local library is the one loader that uses both
                // rows.
                LoadHotKeyBySelectChanged(oldRowView, newRow, checkedCbx.Name);
                oldRowView = newRow;

                EndLoadAnimation();
            }
        }

        // 改变按钮显示
        private void ChangeUIByTabSelect(string str)
        {
            // Works in two passes. The first pass saves a key-mode number per tab (official 4,
            // local 1, download 2, cloud 3) and returns early if that library has not finished
            // loading; the loading panel started here then stays visible. The second pass swaps
            // the active list, sets menu and button visibility, and fetches the remembered row. An
            // unknown name matches neither pass, so the current list is restored with no saved
            // row.
            StartLoadAnimation();

            KeyListViewModel.KeySelectViewModel dc = (KeyListViewModel.KeySelectViewModel)this.DataContext;
            // The index is cleared before the active list is swapped.
            // TabChangeToReadSavedSelectRow sets it again if the new list has rows.
            dc.ListIndexVal = -1;

            switch (str)
            {
                case "KeyTabItemForOfficial":
                    // The mode is saved before the loaded check, so it changes even when the
                    // method returns early.
                    Common.SettingValue.getInstance().saveGameKeyMode(4);
                    if (dc.IsOfficalLoaded == false)
                    {
                        return;
                    }
                    break;
                case "KeyTabItemForLocal":
                    Common.SettingValue.getInstance().saveGameKeyMode(1);
                    if (dc.IsLocalLoaded == false)
                    {
                        return;
                    }
                    break;
                case "KeyTabItemForDown":
                    Common.SettingValue.getInstance().saveGameKeyMode(2);
                    if (dc.IsDownloadLoaded == false)
                    {
                        return;
                    }
                    break;
                case "KeyTabItemForCloud":
                    Common.SettingValue.getInstance().saveGameKeyMode(3);
                    if (dc.IsCloudLoaded == false)
                    {
                        return;
                    }
                    break;
            }

            ListRowView savedSelectRow = null;

            switch (str)
            {
                // Official tab: no context-menu items for delete-all, paste, refresh or import,
                // and SettingBtn is the only visible button.
                case "KeyTabItemForOfficial":
                    dc.KeyListControlList = dc.OfficalListControlList;
                    dc.ContextMenuVisibility = Visibility.Collapsed;
                    dc.DeleteAllVisibility = Visibility.Collapsed;
                    dc.PasteVisibility = Visibility.Collapsed;
                    dc.RefreshVisibility = Visibility.Collapsed;
                    dc.ImportVisibility = Visibility.Collapsed;
                    savedSelectRow = dc.GetSelectRowByOfficalList();
                    //  显示厂商库需要显示的功能按钮
                    AddNewKey.Visibility = Visibility.Collapsed;
                    UpLoadBtn.Visibility = Visibility.Collapsed;
                    ShareBtn.Visibility = Visibility.Collapsed;
                    EditBtn.Visibility = Visibility.Collapsed;
                    SettingBtn.Visibility = Visibility.Visible;
                    DeleteBtn.Visibility = Visibility.Collapsed;
                    break;
                // Local tab: every menu item and every button is visible.
                case "KeyTabItemForLocal":
                    dc.KeyListControlList = dc.LocalListControlList;
                    dc.ContextMenuVisibility = Visibility.Visible;
                    dc.DeleteAllVisibility = Visibility.Visible;
                    dc.PasteVisibility = Visibility.Visible;
                    dc.RefreshVisibility = Visibility.Visible;
                    dc.ImportVisibility = Visibility.Visible;
                    savedSelectRow = dc.GetSelectRowByLocalList();
                    //  显示本地键列表需要显示的功能按钮
                    AddNewKey.Visibility = Visibility.Visible;
                    UpLoadBtn.Visibility = Visibility.Visible;
                    ShareBtn.Visibility = Visibility.Visible;
                    EditBtn.Visibility = Visibility.Visible;
                    SettingBtn.Visibility = Visibility.Visible;
                    DeleteBtn.Visibility = Visibility.Visible;
                    break;
                // Download tab: everything the local tab shows except AddNewKey and ShareBtn.
                case "KeyTabItemForDown":
                    dc.KeyListControlList = dc.DownloadListControlList;
                    dc.ContextMenuVisibility = Visibility.Visible;
                    dc.DeleteAllVisibility = Visibility.Visible;
                    dc.PasteVisibility = Visibility.Visible;
                    dc.RefreshVisibility = Visibility.Visible;
                    dc.ImportVisibility = Visibility.Visible;
                    savedSelectRow = dc.GetSelectRowByDownloadList();
                    //  显示下载库需要显示的功能按钮
                    AddNewKey.Visibility = Visibility.Collapsed;
                    UpLoadBtn.Visibility = Visibility.Visible;
                    ShareBtn.Visibility = Visibility.Collapsed;
                    EditBtn.Visibility = Visibility.Visible;
                    SettingBtn.Visibility = Visibility.Visible;
                    DeleteBtn.Visibility = Visibility.Visible;
                    break;
                // Cloud tab: paste, import, add, upload and share are hidden; edit, setting and
                // delete remain.
                case "KeyTabItemForCloud":
                    dc.KeyListControlList = dc.ColudListControlList;
                    dc.ContextMenuVisibility = Visibility.Visible;
                    dc.DeleteAllVisibility = Visibility.Visible;
                    dc.PasteVisibility = Visibility.Collapsed;
                    dc.RefreshVisibility = Visibility.Visible;
                    dc.ImportVisibility = Visibility.Collapsed;
                    savedSelectRow = dc.GetSelectRowByColudList();
                    //  显示云端热键模式需要显示的功能按钮
                    AddNewKey.Visibility = Visibility.Collapsed;
                    UpLoadBtn.Visibility = Visibility.Collapsed;
                    ShareBtn.Visibility = Visibility.Collapsed;
                    EditBtn.Visibility = Visibility.Visible;
                    SettingBtn.Visibility = Visibility.Visible;
                    DeleteBtn.Visibility = Visibility.Visible;
                    break;
            }

            // Selects the remembered row, or falls back to the first row or the empty state.
            TabChangeToReadSavedSelectRow(dc, savedSelectRow);

            // Marks the drag dialog's state as not changed after switching library.
            dc.MainForm.getGameHotKeyDragDlg().setStateNoChanged();
        }

        /// <summary>
        /// Hides the list and shows the empty grid holding only the loading image. The row switches
        /// to Auto height so the panel sizes to its content.
        /// </summary>
        private void StartLoadAnimation()
        {
            lock (this)
            {
                HasHotKeyGrid.Visibility = Visibility.Collapsed;
                HotKeyEmptyGrid.Visibility = Visibility.Visible;
                EmptyShowTextTip.Visibility = Visibility.Collapsed;

                JumpToDownloadWebPage.Visibility = Visibility.Collapsed;
                EmptyHotKeyAdd.Visibility = Visibility.Collapsed;
                LoadImage.Visibility = Visibility.Visible;

                MainGridRowDefinition.Height = AutoGridHeigth;
            }
        }

        /// <summary>
        /// When the active list has rows, the row goes to Star height and the list grid replaces
        /// the empty grid. When the list is empty or null, the loading image is swapped for the
        /// empty-state text. The download-page link shows in download or official mode, the add
        /// button shows in auto mode, and KeyListEmptyShowTipChange then picks the wording.
        /// </summary>
        private void EndLoadAnimation()
        {
            lock (this)
            {
                KeyListViewModel.KeySelectViewModel dc = (KeyListViewModel.KeySelectViewModel)this.DataContext;
                if (dc != null)
                {
                    if (dc.KeyListControlList != null && dc.KeyListControlList.Count > 0)
                    {
                        MainGridRowDefinition.Height = StarGridHeigth;
                        HasHotKeyGrid.Visibility = Visibility.Visible;
                        HotKeyEmptyGrid.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        LoadImage.Visibility = Visibility.Collapsed;
                        EmptyShowTextTip.Visibility = Visibility.Visible;

                        JumpToDownloadWebPage.Visibility = (Common.SettingValue.getInstance().isOnKeyDownloadMode() || Common.SettingValue.getInstance().isOnKeyOfficalMode()) ? Visibility.Visible : Visibility.Collapsed;
                        EmptyHotKeyAdd.Visibility = Common.SettingValue.getInstance().isOnKeyAutoMode() ? Visibility.Visible : Visibility.Collapsed;

                        KeyListEmptyShowTipChange();
                    }
                }
            }
        }


        // 空列表页面提示信息 - 不同的库、不同的状态，提示会不一样
        private void KeyListEmptyShowTipChange()
        {
            // The modes are checked in the order official, auto, download, cloud, and the first
            // one that matches wins. If none matches, the text keeps its previous resource.
            // SetResourceReference keeps the text following the resource dictionary if it changes.
            KeyListViewModel.KeySelectViewModel dc = (KeyListViewModel.KeySelectViewModel)this.DataContext;
            if (dc != null)
            {
                if (Common.SettingValue.getInstance().isOnKeyOfficalMode())
                {
                    // With no network, official mode shows the no-network text instead of the
                    // empty-library text.
                    if (dc.checkNetworkConnection() == false)
                    {
                        EmptyShowTextTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.setting.download.private.nonetwork");
                        return;
                    }
                    else
                    {
                        EmptyShowTextTip.SetResourceReference(TextBlock.TextProperty, "tg.game.hot.key.drag.dlg.select.view.official.empty");
                        return;
                    }
                }
                else if (Common.SettingValue.getInstance().isOnKeyAutoMode())
                {
                    EmptyShowTextTip.SetResourceReference(TextBlock.TextProperty, "tg.game.hot.key.drag.dlg.select.view.local.empty");
                }
                else if (Common.SettingValue.getInstance().isOnKeyDownloadMode())
                {
                    EmptyShowTextTip.SetResourceReference(TextBlock.TextProperty, "tg.game.hot.key.drag.dlg.select.view.download.empty");
                }
                else if (Common.SettingValue.getInstance().isOnKeyCloudMode())
                {
                    // Cloud mode checks the network first, then whether an account is logged in,
                    // then VIP status. Only a logged-in VIP with a network connection sees the
                    // plain empty-cloud text.
                    if (dc.checkNetworkConnection() == false)
                    {
                        EmptyShowTextTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.setting.download.private.nonetwork");
                    }
                    else
                    {
                        if (Common.StringHelper.IsNullOrEmpty(dc.MainForm.getWebUserHandler().getAccount()))
                        {
                            EmptyShowTextTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.setting.download.private.nologin");
                        }
                        else if (dc.MainForm.getWebUserHandler().isVip() == false)
                        {
                            EmptyShowTextTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.setting.download.private.notvip");
                        }
                        else
                        {
                            EmptyShowTextTip.SetResourceReference(TextBlock.TextProperty, "tg.game.hot.key.drag.dlg.select.view.colud.empty");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With a non-empty list, the saved row's index is selected, or index 0 when no row was
        /// saved. That row becomes oldRowView and sets the preview image. IndexOf gives -1 when the
        /// saved row is not in the active list.
        /// </summary>
        private void TabChangeToReadSavedSelectRow(KeyListViewModel.KeySelectViewModel dc, ListRowView savedSelectRow)
        {
            if(dc.KeyListControlList != null && dc.KeyListControlList.Count > 0)
            {
                if (savedSelectRow != null)
                {
                    dc.ListIndexVal = dc.KeyListControlList.IndexOf(savedSelectRow);
                    oldRowView = savedSelectRow;
                    ViewImage.Visibility = ((KeyListViewModel.ListRowViewModel)savedSelectRow.DataContext).ViewImageVisibility;
                }
                else
                {
                    // No remembered row, so the first row is selected, and its keys count as
                    // already loaded for the next change.
                    dc.ListIndexVal = 0;

                    oldRowView = dc.KeyListControlList.ElementAt(0);
                    ViewImage.Visibility = ((KeyListViewModel.ListRowViewModel)oldRowView.DataContext).ViewImageVisibility;

                }

                KeyListBox.ScrollIntoView(KeyListBox.SelectedItem);
            }
            else
            {
                // Empty list: selection, preview, title, VIP marker and loaded hotkeys are all
                // cleared, VipUse is turned off, and the empty state is shown. A default file name
                // for a new key file is then set according to the current mode.
                dc.ListIndexVal = -1;

                ViewImage.Visibility = Visibility.Collapsed;
                oldRowView = null;
                dc.VipVisibility = Visibility.Collapsed;
                dc.ShowText = string.Empty;

                dc.ClearHotKey();
                dc.MainForm.getGameHotKeyDragDlg().VipUse = false;

                EndLoadAnimation();

                // 厂商库，本地库存储的文件
                if(Common.SettingValue.getInstance().isOnKeyOfficalMode() || Common.SettingValue.getInstance().isOnKeyAutoMode())
                {
                    // For non-VIP users the package name is the file name. For VIP users
                    // GetLocalKeyNewFileName receives the saved folder, a candidate such as
                    // "abc(1)" for package "abc", and the base name "abc".
                    if(dc.MainForm.getWebUserHandler().isVip() == false)
                    {
                        dc.MainForm.getGameHotKeyDragDlg().SavedFileName = dc.MainForm.getGameHotKeyDragDlg().CurrentAppObject.getPackName();
                    }
                    else
                    {
                        dc.MainForm.getGameHotKeyDragDlg().SavedFileName = dc.MainForm.getGameHotKeyDragDlg().GetLocalKeyNewFileName(Common.GameHotkeyConstant.GAME_CUSTOM_HOTKEY_SAVED_FOLDER, dc.MainForm.getGameHotKeyDragDlg().CurrentAppObject.getPackName() + "(1)", dc.MainForm.getGameHotKeyDragDlg().CurrentAppObject.getPackName());
                    }
                }
                else if(Common.SettingValue.getInstance().isOnKeyCloudMode())
                {
                    // The timestamp has 18 digits, from a four-digit year down to ten-thousandths
                    // of a second. Cloud names add a prefix constant and an underscore in front of
                    // it.
                    dc.MainForm.getGameHotKeyDragDlg().SavedFileName = Common.GameHotkeyConstant.USER_CLOUD_USE_KEYFILE_NAME_PREFIX + "_" + DateTime.Now.ToString("yyyyMMddHHmmssffff");
                }
                else if(Common.SettingValue.getInstance().isOnKeyDownloadMode())
                {
                    dc.MainForm.getGameHotKeyDragDlg().SavedFileName = DateTime.Now.ToString("yyyyMMddHHmmssffff");
                }
            }
        }

        /// <summary>
        /// Sends the selected row to the loader for the tab's library. Only the local loader also
        /// receives the old row, and an unknown tab name loads nothing.
        /// </summary>
        private void LoadHotKeyBySelectChanged(ListRowView oldRow, ListRowView newRow, string str)
        {
            lock (this)
            {
                KeyListViewModel.KeySelectViewModel dc = (KeyListViewModel.KeySelectViewModel)this.DataContext;
                switch (str)
                {
                    case "KeyTabItemForOfficial":
                        dc.loadOfficalKeysOnUI(newRow);
                        break;
                    case "KeyTabItemForLocal":
                        dc.loadLocalKeysOnUI(oldRow, newRow);
                        break;
                    case "KeyTabItemForDown":
                        dc.loadDownloadKeysOnUI(newRow);
                        break;
                    case "KeyTabItemForCloud":
                        dc.loadCloudKeysOnUI(newRow);
                        break;
                }
            }
        }
        #endregion
    }
}
