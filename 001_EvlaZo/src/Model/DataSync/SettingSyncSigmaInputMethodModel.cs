/*
 * Setting sync message tagged SIGMA_INPUT_METHOD; it carries one boolean flag set at construction.
 */
using Newtonsoft.Json;
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class SettingSyncSigmaInputMethodModel : SettingSyncModel
    {
        public bool flag { get; set; }
        public SettingSyncSigmaInputMethodModel(bool flag) : base(SETTING_SYNC_ITEM.SIGMA_INPUT_METHOD)
        {
            this.flag = flag;
        }
    }
}
