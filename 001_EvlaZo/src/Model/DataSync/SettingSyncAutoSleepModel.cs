/*
 * Setting sync message tagged AUTO_SLEEP that carries one boolean flag set at construction.
 */
using Newtonsoft.Json;
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class SettingSyncAutoSleepModel : SettingSyncModel
    {
        public bool flag { get; set; }

        public SettingSyncAutoSleepModel(bool flag) : base(SETTING_SYNC_ITEM.AUTO_SLEEP)
        {
            this.flag = flag;
        }
    }
}
