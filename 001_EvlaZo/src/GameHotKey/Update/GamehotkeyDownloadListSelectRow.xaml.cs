/*
 * Builds one selectable row of the online hotkey list from a JSON script object. The constructor
 * fills in the radio button label, the description text and the VIP marker. It also copies the id,
 * explanation, description and script text into properties that the list window reads when the
 * user downloads. Checking the radio stores this row as the window's current selection.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.Update
{
    /// <summary>
    /// 游戏按键配置，：线上热键选取框
    /// </summary>
    public partial class GamehotkeyDownloadListSelectRow : UserControl
    {
        private string bindData;
        private GamehotkeyDownloadListSelectWnd selectWnd = null;

        /// <summary>
        /// Id keeps "-1" and the texts stay empty only when the JSON read below throws before
        /// assigning them; a missing key gives "" instead.
        /// </summary>
        private object id = "-1";
        private object scriptDescription = "";
        private object scriptExplain = "";
        private string defLabel = CommonHelper.GetLanguageStr("tg.downlod.Hotkey.mutil.default.label");
        private bool isVipUse = false;


        public GamehotkeyDownloadListSelectRow()
        {
            InitializeComponent();
        }
        public GamehotkeyDownloadListSelectRow(GamehotkeyDownloadListSelectWnd selectWnd, string radioName, JObject script, bool isSelected)
        {
            this.selectWnd = selectWnd;
            InitializeComponent();
            // An empty or missing scriptDescription falls back to the localized default label.
            string label = getValueByKey(script, "scriptDescription");
            if (StringHelper.IsNullOrEmpty(label))
            {
                label = defLabel;
            }

            string descTxt = getValueByKey(script, "scriptExplain");
            // Without scriptExplain, the description text and tooltip keep what the markup
            // defines.
            if (!StringHelper.IsNullOrEmpty(descTxt))
            {
                showDesc.Text = descTxt;
                showDesc.ToolTip = descTxt;
            }

            
            List<RadioButton> radioBtnList = this.GetChildObjects<RadioButton>(showGrid, typeof(RadioButton));
            // The row is expected to hold one RadioButton; with zero or several found, the name,
            // label and checked state are left unset.
            if (radioBtnList != null && radioBtnList.Count == 1)
            {
                radioBtnList[0].Name = radioName;
                radioBtnList[0].Content = label;
                radioBtnList[0].IsChecked = isSelected;
            }
            try
            {
                Id = getValueByKey(script, "id");
                ScriptExplain = getValueByKey(script, "scriptExplain");
                ScriptDescription = getValueByKey(script, "scriptDescription");
                if (script.ContainsKey("script"))
                {
                    BindData = getValueByKey(script, "script");
                }
            }
            catch (Exception t) { }

            if (script.ContainsKey("isVip"))
            {
                try
                {
                    // checkV turns the isVip number into a yes or no for whether this row needs
                    // VIP; a yes marks the row and shows the VIP flag in red.
                    bool flag = TGWebUserHandler.Instance.checkV(StringHelper.ParseInt(script.GetValue("isVip").ToString(), 0), false);
                    if (flag)
                    {
                        IsVipUse = true;
                        vipLabel.Text = CommonHelper.GetLanguageStr("tg.game.setting.keys.vip.flag");
                        vipLabel.Foreground = new SolidColorBrush(Colors.Red);
                    }
                    else
                    {
                        vipLabel.Text = CommonHelper.GetLanguageStr("tg.game.setting.keys.notvip.flag");
                    }
                }
                catch(Exception ex ) { }
            }
  
        }

        /// <summary>
        /// Walks the visual tree under obj depth first and adds each element whose exact runtime
        /// type equals typename, so subclasses of T are not matched.
        /// </summary>
        public List<T> GetChildObjects<T>(DependencyObject obj, Type typename) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);

                if (child is T && ((T)child).GetType() == typename)
                {
                    childList.Add((T)child);
                }

                childList.AddRange(GetChildObjects<T>(child, typename));
            }

            return childList;
        }

        public static string getValueByKey(JObject json, string key)
        {
            // Returns "" when the key is missing or its value counts as empty for StringHelper;
            // otherwise returns the token's ToString text.
            if (json.ContainsKey(key))
            {
                if (!StringHelper.IsNullOrEmpty(json.GetValue(key)))
                {
                    return json.GetValue(key).ToString();
                }
            }
            return "";
        }

        public object Id { get => id; set => id = value; }
        public object ScriptDescription { get => scriptDescription; set => scriptDescription = value; }
        public object ScriptExplain { get => scriptExplain; set => scriptExplain = value; }
        public string BindData { get => bindData; set => bindData = value; }
        public bool IsVipUse { get => isVipUse; set => isVipUse = value; }

        private void KeyRadio_Checked(object sender, RoutedEventArgs e)
        {
            // The selection is stored before the VIP check, so it stays set even when checkIsVip
            // returns false; DownloadBtn_Click checks IsVipUse again before downloading.
            selectWnd.SelectRadio = this;
            if (IsVipUse && !AppCenterConstant.checkIsVip(selectWnd))
            {
                return;
            }
        }

    }
}
