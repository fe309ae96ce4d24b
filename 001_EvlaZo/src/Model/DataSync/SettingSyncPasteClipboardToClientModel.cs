/*
 * Setting sync message tagged PASTE_CLIPBOARD_TO_CLIENT; it carries one boolean flag set at
 * construction.
 */
using Newtonsoft.Json;
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class SettingSyncPasteClipboardToClientModel : SettingSyncModel
    {
        public bool flag { get; set; }
        public SettingSyncPasteClipboardToClientModel(bool flag) : base(SETTING_SYNC_ITEM.PASTE_CLIPBOARD_TO_CLIENT)
        {
            this.flag = flag;
        }
    }
}
