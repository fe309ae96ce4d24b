/*
 * Setting sync message tagged SCREEN_EFFECT; it carries a key and a value pair, both stored
 * exactly as passed in.
 */
using Newtonsoft.Json;
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class SettingSyncScreenEffectModel : SettingSyncModel
    {
        public int key { get; set; }
        public int val { get; set; }
        public SettingSyncScreenEffectModel(int key, int val) : base(SETTING_SYNC_ITEM.SCREEN_EFFECT)
        {
            this.key = key;
            this.val = val;
        }
    }
}
