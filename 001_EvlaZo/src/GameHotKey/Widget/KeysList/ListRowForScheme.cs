using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Model;
using EvlaZo.Helper;
using Newtonsoft.Json.Linq;

namespace EvlaZo.GameHotKey.Widget.KeysList
{
    /// <summary>
    /// One row of a server scheme list (official or cloud): the scheme's title, a VIP flag, and on
    /// a click the scheme becomes the mapping in use of the current app. The scheme's text comes
    /// with the row ("script"), so selecting it writes that text to the in-use file and loads it
    /// into the editor.
    /// </summary>
    public abstract class ListRowForScheme : UserControl
    {
        private const int ROW_HEIGHT = 30;

        private readonly TextBlock showLabel = new TextBlock { VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(25, 0, 0, 0) };
        private readonly TextBlock vipFlag = new TextBlock { Text = "VIP", VerticalAlignment = VerticalAlignment.Center, Visibility = Visibility.Hidden };

        protected ListRowForScheme()
        {
            Height = ROW_HEIGHT;
            Grid grid = new Grid();
            grid.Children.Add(vipFlag);
            grid.Children.Add(showLabel);
            Content = grid;
            SetResourceReference(BackgroundProperty, "ContentBackgroundBrush");
            MouseDown += (sender, e) => { if (e.ClickCount == 1) doClickToSelected(true); };
        }

        /// <summary>
        /// Reads the row from the list answer; called once the row knows its list.
        /// </summary>
        protected void Init(JObject json, string fileName, bool isNewScript, string defName)
        {
            IsNewScript = isNewScript;
            Id = ListRowForLocal.getValueByKey(json, "id");
            Title = ListRowForLocal.getValueByKey(json, "scriptDescription");
            if (StringHelper.IsNullOrEmpty(Title))
            {
                Title = defName;
            }
            Desc = ListRowForLocal.getValueByKey(json, "scriptExplain");
            string jsonFileName = ListRowForLocal.getValueByKey(json, "fileName");
            FileName = StringHelper.IsNullOrEmpty(jsonFileName) ? (fileName ?? string.Empty) : jsonFileName;
            Script = ListRowForLocal.getValueByKey(json, "script");
            if (json.ContainsKey("isNewOrUpdate"))
            {
                // As for the local rows: 0 and 1001 mean new or updated on the server.
                int code = StringHelper.ParseInt(ListRowForLocal.getValueByKey(json, "isNewOrUpdate"), 0);
                IsShowUpdateFlag = code == 0 || code == 1001;
            }
            if (json.ContainsKey("isVip"))
            {
                try
                {
                    IsVip = DragWnd.getMainForm().getWebUserHandler().isVipCheck(StringHelper.ParseInt(ListRowForLocal.getValueByKey(json, "isVip"), 0));
                }
                catch (Exception)
                {
                }
            }
            showLabel.Text = Title;
            ToolTip = Title;
            vipFlag.Visibility = IsVip ? Visibility.Visible : Visibility.Hidden;
        }

        public string Id { get; private set; }
        public string Title { get; private set; }
        public string Desc { get; private set; }
        public string FileName { get; set; }
        public string Script { get; private set; }
        public bool IsVip { get; private set; }
        public bool IsNewScript { get; private set; }
        public bool IsSelected { get; private set; }
        public bool IsShowUpdateFlag { get; private set; } = true;

        protected abstract GameHotKeyDragDlg DragWnd { get; }
        protected abstract UserControl CurSelRow { get; set; }
        protected abstract void UpdateListSelState();
        protected abstract void DeleteInvalidKeyFile();
        /// <summary>The drag window's flags for the kind of scheme in use.</summary>
        protected abstract void MarkSchemeKind(GameHotKeyDragDlg dragWnd);

        public void doClickToSelected(bool isNeedToSaveDefault)
        {
            // VIP schemes are taken only on the auto tab and by a VIP user, as for local rows.
            if (IsVip && (DragWnd == null || !DragWnd.IsOnTabAuto() || !AppCenterConstant.checkIsVip(DragWnd)))
            {
                return;
            }
            if (IsSelected)
            {
                return;
            }
            IsSelected = true;
            CurSelRow = this;
            SetResourceReference(BackgroundProperty, "RowSelectedBackgroundBrush");
            UpdateListSelState();
            if (DragWnd != null && SettingValue.getInstance().isOnKeyAutoMode())
            {
                loadKeysOnUI(isNeedToSaveDefault);
            }
            DeleteInvalidKeyFile();
        }

        /// <summary>
        /// The scheme's text becomes the in-use mapping of the current app and is loaded.
        /// </summary>
        private void loadKeysOnUI(bool isNeedToSaveDefault)
        {
            GameHotKeyDragDlg dragWnd = DragWnd;
            dragWnd.ScriptDescription = Title;
            dragWnd.ScriptExplain = Desc.Replace("\\r\\n", "\\\\n");
            dragWnd.ScriptId = Id;
            dragWnd.NeedForceClose = false;
            dragWnd.VipUse = IsVip;
            dragWnd.NeedNew = false;
            MarkSchemeKind(dragWnd);
            if (isNeedToSaveDefault && !StringHelper.IsNullOrEmpty(Script))
            {
                string inUseName = dragWnd.CurrentAppObject.getPackName() + GameHotkeyConstant.SCRIPT_CURRENT_USE_SUFFIX;
                Dictionary<string, object> data = new Dictionary<string, object>();
                using (var script = new PropertyOperByData(Script))
                {
                    foreach (object key in script.Keys)
                    {
                        data[key.ToString()] = script[key];
                    }
                }
                using (GameHotkeyValue inUse = new GameHotkeyValue(dragWnd.getMainForm(), inUseName, false))
                {
                    inUse.save(data);
                }
                dragWnd.SavedFileName = inUseName;
                dragWnd.doResetWork(false, false, false);
            }
            dragWnd.setStateNoChanged();
        }

        public void setForUnSelected()
        {
            IsSelected = false;
            SetResourceReference(BackgroundProperty, "ContentBackgroundBrush");
        }
    }
}
