/*
 * Turns one entry of the user's cloud scheme list into a row. The row hands its selection state,
 * file cleanup and drag window lookup to the owning cloud list, and marks the drag window as using
 * a private scheme when picked. Unlike official rows, hovering shows no description.
 */
using System.Windows.Controls;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.GameHotKey.DragControl;
using Newtonsoft.Json.Linq;

namespace EvlaZo.GameHotKey.Widget.KeysList
{
    /// <summary>
    /// A row of the user's cloud (private) scheme list.
    /// </summary>
    public class ListRowForPrivate : ListRowForScheme
    {
        private readonly GameHotKeyDragTabitemKeysCloud normalList;

        public ListRowForPrivate(JObject json, string fileName, bool isNewScript, GameHotKeyDragTabitemKeysCloud setNormalList)
        {
            normalList = setNormalList;
            // Set normalList before Init, since Init's VIP check reads DragWnd through it.
            Init(json, fileName, isNewScript, CommonHelper.GetLanguageStr("tg.hotkey.setting.download.private.defname"));
        }

        protected override GameHotKeyDragDlg DragWnd => normalList?.DragWnd;

        protected override UserControl CurSelRow
        {
            get => normalList.getCurSelRow();
            // The list is given only a ListRowForPrivate; any other row reaches it as null through
            // the as cast.
            set => normalList.setCurSelRow(value as ListRowForPrivate);
        }

        protected override void UpdateListSelState() => normalList.doUpdateForSelState();

        protected override void DeleteInvalidKeyFile() => normalList.deleteInvalidKeyFile();

        protected override void MarkSchemeKind(GameHotKeyDragDlg dragWnd)
        {
            dragWnd.OfficialKey = false;
            dragWnd.PrivateKey = true;
        }
    }
}
