/*
 * Setting sync message tagged OPEN_INPUT_METHOD; it carries nothing except the tag.
 */
using Newtonsoft.Json;
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class SettingSyncOpenInputMethodModel : SettingSyncModel
    {
        public SettingSyncOpenInputMethodModel() : base(SETTING_SYNC_ITEM.OPEN_INPUT_METHOD)
        {
        }
    }
}
