/*
 * Backs one row of a hotkey list. It exposes the commands that the row's buttons and name editor
 * bind to, visibility flags that switch those controls on and off, and data fields for the row's
 * script, image and file. Apart from the two editor commands, each command does no work itself. It
 * sends a string-tokened message through the default MvvmLight Messenger, and whatever receiver is
 * registered for that token does the job. Renaming is handled here: a double-click or
 * StartShowEditNameUI opens the editor filled with Title, Escape closes it, and Enter or the save
 * command sends SaveEditName.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Input;
using EvlaZo.GameHotKey.Widget.KeysList.IEvent;

namespace EvlaZo.GameHotKey.Widget.KeysList.KeyListViewModel
{
    /// <summary>
    /// Row view model; a receiver of its messages gets the whole row as content and reads fields
    /// such as Id, FileName, Script or EditNameStr from it.
    /// </summary>
    public class ListRowViewModel : ViewModelBase
    {
        #region 命令
        /// <summary>
        /// Each read of a command property builds a new RelayCommand, so a binding holds whichever
        /// instance it read. No command here supplies a CanExecute check, so every command is
        /// always enabled.
        /// </summary>
        public RelayCommand CopyKeyCommand
        {
            get
            {
                return new RelayCommand(() => this.ExecuteCopyKeyCommand());
            }
        }
        public RelayCommand LocalOpenKeyCommand
        {
            get
            {
                return new RelayCommand(() => this.ExecuteLocalOpenKeyCommand());
            }
        }
        public RelayCommand PasteKeyCommand
        {
            get
            {
                return new RelayCommand(() => this.ExecutePasteKeyCommand());
            }
        }
        public RelayCommand RefreshKeyCommand
        {
            get
            {
                return new RelayCommand(() => this.ExecuteRefreshKeyCommand());
            }
        }
        public RelayCommand DeleteAllKeyCommand
        {
            get
            {
                return new RelayCommand(() => this.ExecuteDeleteAllKeyCommand());
            }
        }
        public RelayCommand UpLoadKeyCommand
        {
            get
            {
                return new RelayCommand(() => this.ExecuteUpLoadKeyCommand());
            }
        }
        public RelayCommand ShareCommand
        {
            get
            {
                return new RelayCommand(() => this.ExecuteShareCommand());
            }
        }
        public RelayCommand ViewImageCommand
        {
            get
            {
                return new RelayCommand(() => this.ExecuteViewImageCommand());
            }
        }
        public RelayCommand RenameCommand
        {
            get
            {
                return new RelayCommand(() => this.ExecuteRenameCommand());
            }
        }
        public RelayCommand DeleteRowCommand
        {
            get
            {
                return new RelayCommand(() => this.ExecuteDeleteRowCommand());
            }
        }
        public RelayCommand SaveEditNameCommand
        {
            get
            {
                return new RelayCommand(() => this.ExecuteSaveEditNameCommand());
            }
        }
        /// <summary>
        /// Takes the raw mouse event from the view so that ExecuteDoubleClickEditNameCommand can
        /// read its Timestamp and ClickCount and mark it handled.
        /// </summary>
        public RelayCommand<MouseButtonEventArgs> DoubleClickEditNameCommand
        {
            get
            {
                return new RelayCommand<MouseButtonEventArgs>(e =>
                {
                    ExecuteDoubleClickEditNameCommand(e);
                });
            }
        }
        /// <summary>
        /// Takes the raw key event from the edit box so that ExecuteEditBoxKeyDownCommand can react
        /// to Escape and Enter and set Handled.
        /// </summary>
        public RelayCommand<KeyEventArgs> EditBoxKeyDownCommand
        {
            get
            {
                return new RelayCommand<KeyEventArgs>(e =>
                {
                    ExecuteEditBoxKeyDownCommand(e);
                });
            }
        }
        public RelayCommand ImprotHotKeyCommand
        {
            get
            {
                return new RelayCommand(() => this.ExecuteImprotHotKeyCommand());
            }
        }
        public RelayCommand ExportHotKeyCommand
        {
            get
            {
                return new RelayCommand(() => this.ExecuteExportHotKeyCommand());
            }
        }

        /// <summary>
        /// Keys other than Escape and Enter fall through untouched, so normal typing reaches the
        /// text box.
        /// </summary>
        private void ExecuteEditBoxKeyDownCommand(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape only hides the editor and shows the title again. EditNameStr keeps
                // whatever was typed and no message is sent, so Title is unchanged.
                ChangeUIByStatu(false);
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Enter)
            {
                // The view handle is asked to update its text before the save, so that step has
                // run before EditNameStr is checked and SaveEditName goes out.
                ListRowViewHandle.UpdataText();
                ExecuteSaveEditNameCommand();
                // Unlike Escape, Enter is left unhandled, so the event keeps routing after the
                // save message is sent.
                e.Handled = false;
                return;
            }

        }
        /// <summary>
        /// Timestamp of the previous mouse event seen by this row, used to measure the gap to the
        /// next one; it starts at 0.
        /// </summary>
        private int _clickTime = 0;
        private void ExecuteDoubleClickEditNameCommand(MouseButtonEventArgs e)
        {
            var currentTime = e.Timestamp;
            // The gap is the time in milliseconds since the last event this row saw, and the
            // current timestamp is stored before any early return. Clicks at 1000 and 1180 give a
            // gap of 180 and go on to the ClickCount check. Clicks at 1000 and 1400 give 400 and
            // stop here.
            var space = currentTime - _clickTime;
            _clickTime = currentTime;
            // On the very first event _clickTime is still 0, so the gap equals the whole timestamp
            // and the event is ignored.
            if (space > 250) {
                return;
            }
            // Both tests must pass: the events must be at most 250 apart and WPF must report a
            // double click. The event is then marked handled so it does not also reach other
            // handlers.
            if (e.ClickCount == 2)
            {
                e.Handled = true;
                this.StartShowEditNameUI();
            }
        }
        private void ExecuteExportHotKeyCommand()
        {
            // Export and import send the row itself as content under their own tokens; the file
            // work is done by the receiver.
            Messenger.Default.Send<object>(this, "ExportHotKey");
        }
        private void ExecuteImprotHotKeyCommand()
        {
            Messenger.Default.Send<object>(this, "ImprotHotKey");
        }
        /// <summary>
        /// Validates the typed name and hands the row to the SaveEditName receiver. It does not
        /// copy EditNameStr into Title or close the editor itself.
        /// </summary>
        private void ExecuteSaveEditNameCommand()
        {
            // A null or empty edit falls back to the current Title, so the receiver never gets an
            // empty name unless Title is empty as well.
            if (string.IsNullOrEmpty(this.EditNameStr)) {
                this.EditNameStr = this.Title;
            }
            Messenger.Default.Send<object>(this, "SaveEditName");
        }
        private void ExecuteUpLoadKeyCommand()
        {
            Messenger.Default.Send<object>(this, "UploadKey");
        }
        private void ExecuteShareCommand()
        {
            Messenger.Default.Send<object>(this, "ShareKey");
        }
        private void ExecuteViewImageCommand()
        {
            Messenger.Default.Send<object>(this, "ViewImageKey");
        }
        private void ExecuteRenameCommand()
        {
            Messenger.Default.Send<object>(this, "RenameKey");
        }
        private void ExecuteDeleteRowCommand()
        {
            Messenger.Default.Send<object>(this, "DeleteKey");
        }
        private void ExecuteCopyKeyCommand()
        {
            Messenger.Default.Send<object>(this, "CopyKey");
        }
        private void ExecuteLocalOpenKeyCommand()
        {
            Messenger.Default.Send<object>(this, "OpenLocalKey");
        }
        private void ExecutePasteKeyCommand()
        {
            // Paste, refresh and delete-all act on the list rather than a row, so the content is
            // the number 0 instead of this and receivers get no row reference.
            Messenger.Default.Send<object>(0, "PasteKey");
        }
        private void ExecuteRefreshKeyCommand()
        {
            Messenger.Default.Send<object>(0, "RefreshKey");
        }
        private void ExecuteDeleteAllKeyCommand()
        {
            Messenger.Default.Send<object>(0, "DeleteAllKey");
        }

        #endregion

        #region 变量
        //是否是一个新建脚本，要插入到最前面的
        private bool isNewScript = false;
        public bool IsNewScript
        {
            get { return isNewScript; }
            set { isNewScript = value; }
        }

        private string id = "";
        /// <summary>
        /// Id and the plain data properties below raise no change notification. A binding on them
        /// sees a new value only when some other setter raises the all-properties change.
        /// </summary>
        public string Id
        {
            get { return this.id; }
            set
            {
                this.id = value;

            }
        }

        private Visibility isShowUpdateFlag = Visibility.Collapsed;
        /// <summary>
        /// 判定是否显示红点：表示更新
        /// </summary>
        public Visibility IsShowUpdateFlag
        {
            get { return this.isShowUpdateFlag; }
            set
            {
                this.isShowUpdateFlag = value;
                // An empty property name tells WPF that every property changed, so this set makes
                // the view re-read all bindings on the row, not just this one.
                this.RaisePropertyChanged("");
            }
        }
        /// <summary>
        /// The flag is only stored here; it raises no notification and nothing in this class reads
        /// it.
        /// </summary>
        private bool isCurrentOfficialKeyOnPc=false;
        /// <summary>
        /// 当前官方键位在电脑是否有本地记录，会判定下载或者重新打开
        /// </summary>
        public bool IsCurrentOfficialKeyOnPc
        {
            get { return this.isCurrentOfficialKeyOnPc; }
            set
            {
                this.isCurrentOfficialKeyOnPc = value;

            }
        }

        /// <summary>
        /// Kept next to IsCurrentOfficialKeyOnPc; it is only stored here and nothing in this class
        /// reads it.
        /// </summary>
        private string officialKeySaveToLocalFileName = "";
        /// <summary>
        /// 当前官方键位存储在本地文件的文件名字，拉取下来过了，打开会发生的事情
        /// </summary>
        public string OfficialKeySaveToLocalFileName
        {
            get { return this.officialKeySaveToLocalFileName; }
            set
            {
                this.officialKeySaveToLocalFileName = value;

            }
        }

        private string title = "";
        public string Title
        {
            get { return this.title; }
            set
            {
                this.title = value;
                // Title is what the row shows when the editor is closed, and it is the fallback
                // used by ExecuteSaveEditNameCommand and the starting text in StartShowEditNameUI.
                this.RaisePropertyChanged("");
            }
        }
        private string desc = "";
        public string Desc
        {
            get { return this.desc; }
            set
            {
                this.desc = value;

            }
        }

        private bool isVip = false;
        /// <summary>
        /// 判定是否显示皇冠svipIcon
        /// </summary>
        public bool IsVip
        {
            get { return this.isVip; }
            set
            {
                this.isVip = value;

            }
        }
        private string fileName = "";
        /// <summary>
        /// 本地脚本文件名字
        /// </summary>
        public string FileName
        {
            get { return this.fileName; }
            set
            {
                this.fileName = value;

            }
        }
        private string script = "";
        /// <summary>
        /// 脚本
        /// </summary>
        public string Script
        {
            get { return this.script; }
            set
            {
                this.script = value;

            }
        }
        /// <summary>
        /// url 图片路径
        /// </summary>
        private string keyImage = "";
        /// <summary>
        /// url 图片路径
        /// </summary>
        public string KeyImage
        {
            get { return this.keyImage; }
            set
            {
                this.keyImage = value;

            }
        }

        /// <summary>
        /// URL键图片路径 存本地后的图片路径
        /// </summary>
        public string keyMap { get; set; }


        /// <summary>
        /// Holds the text of the name edit box. It is the value a SaveEditName receiver reads, and
        /// it is reset to Title each time the editor opens.
        /// </summary>
        private string editNameStr = string.Empty;
        /// <summary>
        /// 编辑行名字
        /// </summary>
        public string EditNameStr
        {
            get { return editNameStr; }
            set { editNameStr = value;
                // Raising the all-properties change here also refreshes every visibility binding
                // on the row whenever the edit text changes.
                this.RaisePropertyChanged("");
            }
        }

        /// <summary>
        /// Starts as an empty ConcurrentDictionary from the constructor, so it is non-null unless
        /// the setter is given null. The concurrent type allows reads and writes from several
        /// threads without an outside lock.
        /// </summary>
        private ConcurrentDictionary<string, object> hotkeys;
        /// <summary>
        /// 脚本、匿名方法
        /// </summary>
        public ConcurrentDictionary<string, object> Hotkeys
        {
            get { return hotkeys; }
            set
            {
                hotkeys = value;
            }
        }
        /// <summary>
        /// 列表的vip
        /// </summary>
        private Visibility visibilityVip = Visibility.Collapsed;
        /// <summary>
        /// 判定是否显示皇冠svip
        /// </summary>
        public Visibility VisibilityVip
        {
            get { return this.visibilityVip; }
            set
            {
                this.visibilityVip = value;
                this.RaisePropertyChanged("");
            }
        }
        private Visibility editNameTextBoxVisibility = Visibility.Collapsed;
        /// <summary>
        /// 编辑名字输入框可见性
        /// </summary>
        public Visibility EditNameTextBoxVisibility
        {
            get { return this.editNameTextBoxVisibility; }
            set
            {
                this.editNameTextBoxVisibility = value;
                this.RaisePropertyChanged("");
            }
        }
        /// <summary>
        /// Despite its name, this flag is driven by ChangeUIByStatu as the opposite of the editor,
        /// and it is what lets the plain title show while no rename is in progress.
        /// </summary>
        private Visibility titleNameSaveBtnVisibility = Visibility.Collapsed;
        /// <summary>
        /// 列表标题名称可见性
        /// </summary>
        public Visibility TitleNameSaveBtnVisibility
        {
            get { return this.titleNameSaveBtnVisibility; }
            set
            {
                this.titleNameSaveBtnVisibility = value;
                this.RaisePropertyChanged("");
            }
        }
        private Visibility editNameSaveBtnVisibility = Visibility.Collapsed;
        /// <summary>
        /// 编辑名字保存按钮可见性
        /// </summary>
        public Visibility EditNameSaveBtnVisibility
        {
            get { return this.editNameSaveBtnVisibility; }
            set
            {
                this.editNameSaveBtnVisibility = value;
                this.RaisePropertyChanged("");
            }
        }
        private Visibility viewImageVisibility = Visibility.Collapsed;
        /// <summary>
        /// 浏览图片按钮可见性
        /// </summary>
        public Visibility ViewImageVisibility
        {
            get { return this.viewImageVisibility; }
            set
            {
                this.viewImageVisibility = value;
                this.RaisePropertyChanged("");
            }
        }
        private Visibility upLoadVisibility = Visibility.Collapsed;
        /// <summary>
        /// 上传按钮可见性
        /// </summary>
        public Visibility UpLoadVisibility
        {
            get { return this.upLoadVisibility; }
            set
            {
                this.upLoadVisibility = value;
                this.RaisePropertyChanged("");
            }
        }
        private Visibility shareVisibility = Visibility.Collapsed;
        /// <summary>
        /// 分享按钮可见性
        /// </summary>
        public Visibility ShareVisibility
        {
            get { return this.shareVisibility; }
            set
            {
                this.shareVisibility = value;
                this.RaisePropertyChanged("");
            }
        }
        private Visibility renameVisibility = Visibility.Collapsed;
        /// <summary>
        /// 重命名按钮可见性
        /// </summary>
        public Visibility RenameVisibility
        {
            get { return this.renameVisibility; }
            set
            {
                this.renameVisibility = value;
                this.RaisePropertyChanged("");
            }
        }
        private Visibility deleteRowVisibility = Visibility.Collapsed;
        /// <summary>
        /// 删除按钮可见性
        /// </summary>
        public Visibility DeleteRowVisibility
        {
            get { return this.deleteRowVisibility; }
            set
            {
                this.deleteRowVisibility = value;
                this.RaisePropertyChanged("");
            }
        }

        private Visibility copyVisibility = Visibility.Collapsed;
        /// <summary>
        /// 复制按钮
        /// </summary>
        public Visibility CopyVisibility
        {
            get { return this.copyVisibility; }
            set
            {
                this.copyVisibility = value;
                this.RaisePropertyChanged("");
            }
        }

        private Visibility importVisibility = Visibility.Collapsed;
        /// <summary>
        /// 导入按钮
        /// </summary>
        public Visibility ImportVisibility
        {
            get { return this.importVisibility; }
            set
            {
                this.importVisibility = value;
                this.RaisePropertyChanged("");
            }
        }

        private Visibility exportVisibility = Visibility.Collapsed;
        /// <summary>
        /// 导出按钮
        /// </summary>
        public Visibility ExportVisibility
        {
            get { return this.exportVisibility; }
            set
            {
                this.exportVisibility = value;
                this.RaisePropertyChanged("");
            }
        }
        private Visibility localOpenVisibility = Visibility.Collapsed;
        /// <summary>
        /// 本地打开按钮
        /// </summary>
        public Visibility LocalOpenVisibility
        {
            get { return this.localOpenVisibility; }
            set
            {
                this.localOpenVisibility = value;
                this.RaisePropertyChanged("");
            }
        }
        private Visibility pasteVisibility = Visibility.Collapsed;
        /// <summary>
        /// 粘贴按钮
        /// </summary>
        public Visibility PasteVisibility
        {
            get { return this.pasteVisibility; }
            set
            {
                this.pasteVisibility = value;
                this.RaisePropertyChanged("");
            }
        }
        private Visibility refreshVisibility = Visibility.Collapsed;
        /// <summary>
        /// 刷新按钮
        /// </summary>
        public Visibility RefreshVisibility
        {
            get { return this.refreshVisibility; }
            set
            {
                this.refreshVisibility = value;
                this.RaisePropertyChanged("");
            }
        }
        private Visibility deleteAllVisibility = Visibility.Collapsed;
        /// <summary>
        /// 清空按钮
        /// </summary>
        public Visibility DeleteAllVisibility
        {
            get { return this.deleteAllVisibility; }
            set
            {
                this.deleteAllVisibility = value;
                this.RaisePropertyChanged("");
            }
        }
        /// <summary>
        /// Set from outside after construction and may be null. StartShowEditNameUI checks for null
        /// before use, while the Enter path calls it without a check.
        /// </summary>
        private IListRowViewHandle listRowViewHandle;
        /// <summary>
        /// 行View的引用，更改界面操作
        /// </summary>
        public IListRowViewHandle ListRowViewHandle
        {
            get { return this.listRowViewHandle; }
            set
            {
                this.listRowViewHandle = value;

            }
        }
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ListRowViewModel()
        {
            // Creating the dictionary here means code that adds hotkeys right after constructing a
            // row does not need its own null check.
            Hotkeys = new ConcurrentDictionary<string, object>();
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// Opens the rename editor. The editor is shown first, then filled with the current Title,
        /// then the view selects all its text so typing replaces the old name.
        /// </summary>
        public void StartShowEditNameUI()
        {
            this.ChangeUIByStatu(true);//开启控制UI显示
            this.EditNameStr = this.Title;
            // Without a view handle the editor still opens, but the text is not selected.
            if (this.ListRowViewHandle != null)
            {

                this.ListRowViewHandle.TextSelectAll();
            }
        }
        /// <summary>
        /// Switches the row between showing its title and showing the name editor. The edit box and
        /// its save button always take the same state, and the title takes the opposite one.
        /// </summary>
        public void ChangeUIByStatu(bool isShow)
        {
            // Each of these sets raises the all-properties change, so the view refreshes three
            // times in a row; the final state is the same whatever the order.
            this.EditNameTextBoxVisibility = isShow ? Visibility.Visible : Visibility.Collapsed;
            this.EditNameSaveBtnVisibility = isShow ? Visibility.Visible : Visibility.Collapsed;
            this.TitleNameSaveBtnVisibility = isShow ? Visibility.Collapsed : Visibility.Visible;
        }
        #endregion
    }
}
