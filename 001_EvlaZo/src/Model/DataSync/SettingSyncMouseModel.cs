/*
 * Setting sync message tagged MOUSE_SYNC; it carries a MOUSE_SYNC_STATE value as its flag.
 */
using Newtonsoft.Json;
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class SettingSyncMouseModel : SettingSyncModel
    {
        public MOUSE_SYNC_STATE flag { get; set; }
        public SettingSyncMouseModel(MOUSE_SYNC_STATE flag) : base(SETTING_SYNC_ITEM.MOUSE_SYNC)
        {
            this.flag = flag;
        }
    }
}
