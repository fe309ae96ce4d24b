/*
 * Setting sync message tagged BREATH_SCREEN that carries one boolean flag set at construction.
 */
using Newtonsoft.Json;
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class SettingSyncBreathScreenModel : SettingSyncModel
    {
        public bool flag { get; set; }

        public SettingSyncBreathScreenModel(bool flag) : base(SETTING_SYNC_ITEM.BREATH_SCREEN)
        {
            this.flag = flag;
        }
    }
}
