/*
 * Setting sync message tagged GAMEKEYS_SHOW_ALPHA; its alpha is passed through unchanged, with no
 * range check.
 */
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class SettingSyncGamekeysAlphaModel : SettingSyncModel
    {
        public int alpha { get; set; }
        public SettingSyncGamekeysAlphaModel(int alpha) : base(SETTING_SYNC_ITEM.GAMEKEYS_SHOW_ALPHA)
        {
            this.alpha = alpha;
        }
    }
}
