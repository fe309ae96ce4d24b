/*
 * Setting sync message tagged UI_UPDATE; its flag says which SETTING_SYNC_SHORTCURT_UI_ITEM it
 * concerns.
 */
using Newtonsoft.Json;
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class SettingSyncShortcutUIModel : SettingSyncModel
    {
        public SETTING_SYNC_SHORTCURT_UI_ITEM flag { get; set; }
        public SettingSyncShortcutUIModel(SETTING_SYNC_SHORTCURT_UI_ITEM flag) : base(SETTING_SYNC_ITEM.UI_UPDATE)
        {
            this.flag = flag;
        }
    }
}
