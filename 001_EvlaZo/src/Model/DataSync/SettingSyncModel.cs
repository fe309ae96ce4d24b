/*
 * Base for the setting sync messages: it holds the SETTING_SYNC_ITEM tag supplied by the subclass
 * constructor and an optional main control window.
 */
using Newtonsoft.Json;
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class SettingSyncModel
    {
        public SETTING_SYNC_ITEM item { get; set; }
        public DevicesMainWindow? MainControlWnd { get; set; }
        public SettingSyncModel(SETTING_SYNC_ITEM item)
        {
            this.item = item;
        }
    }
}
