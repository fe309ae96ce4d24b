/*
 * Setting sync message tagged WEB_OPERATION; its flag is a WEB_EXECUTE_ITEM value.
 */
using Newtonsoft.Json;
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class SettingSyncWebModel : SettingSyncModel
    {
        public WEB_EXECUTE_ITEM flag { get; set; }
        public SettingSyncWebModel(WEB_EXECUTE_ITEM flag) : base(SETTING_SYNC_ITEM.WEB_OPERATION)
        {
            this.flag = flag;
        }
    }
}
