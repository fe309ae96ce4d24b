/*
 * Turns one entry of the official scheme list into a row. The row hands its selection state, file
 * cleanup and drag window lookup to the owning official list, and marks the drag window as using
 * an official scheme when picked. Hovering shows the list's description panel with the row's title
 * and explanation, and leaving hides it.
 */
using System.Windows.Controls;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.GameHotKey.DragControl;
using Newtonsoft.Json.Linq;

namespace EvlaZo.GameHotKey.Widget.KeysList
{
    /// <summary>
    /// A row of the official scheme list; hovering it shows the scheme's description.
    /// </summary>
    public class ListRowForOfficial : ListRowForScheme
    {
        private readonly GameHotKeyDragTabitemKeys normalList;

        public ListRowForOfficial(JObject json, string fileName, bool isNewScript, GameHotKeyDragTabitemKeys setNormalList)
        {
            normalList = setNormalList;
            // normalList must be set before Init runs, because Init reaches the drag window
            // through it for the VIP check; without it that check fails silently and IsVip stays
            // false.
            Init(json, fileName, isNewScript, CommonHelper.GetLanguageStr("tg.hotkey.setting.download.official.defname"));
            MouseEnter += (sender, e) => normalList.showDescPanel(Title, Desc);
            MouseLeave += (sender, e) => normalList.hideDescPanel();
        }

        protected override GameHotKeyDragDlg DragWnd => normalList?.DragWnd;

        protected override UserControl CurSelRow
        {
            get => normalList.getCurSelRow();
            set => normalList.setCurSelRow(value);
        }

        protected override void UpdateListSelState() => normalList.doUpdateForSelState();

        protected override void DeleteInvalidKeyFile() => normalList.deleteInvalidKeyFile();

        protected override void MarkSchemeKind(GameHotKeyDragDlg dragWnd)
        {
            // Both flags are written so that moving from a cloud scheme to an official one clears
            // the private flag.
            dragWnd.OfficialKey = true;
            dragWnd.PrivateKey = false;
        }
    }
}
