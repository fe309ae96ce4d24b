/*
 * Setting sync message tagged LANGUAGE that carries no data beyond its tag.
 */
using Newtonsoft.Json;
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class SettingSyncLanguageModel : SettingSyncModel
    {
        public SettingSyncLanguageModel() : base(SETTING_SYNC_ITEM.LANGUAGE)
        {
        }
    }
}
