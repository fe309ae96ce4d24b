/*
 * Setting sync message tagged AUTO_BRIGHTNESS_REDUCTION; it carries a single on/off flag, which
 * the constructor sets.
 */
using Newtonsoft.Json;
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class SettingSyncAutoBrightnessReductionModel : SettingSyncModel
    {
        public bool flag { get; set; }

        public SettingSyncAutoBrightnessReductionModel(bool flag) : base(SETTING_SYNC_ITEM.AUTO_BRIGHTNESS_REDUCTION)
        {
            this.flag = flag;
        }
    }
}
