/*
 * Wraps a named device configuration around a mobile settings model. Clone makes a deep copy
 * through a Json.NET serialize-and-deserialize round trip, so the nested model is copied rather
 * than shared.
 */
using System;
using Newtonsoft.Json;

namespace EvlaZo.View.SettingView.Model
{
    public class MobileSettingsExModel : ICloneable
    {
        public string DevConfigName
        {
            get; set;
        }
        public MobileSettingsModel MobileSettingsModel { get; set; } = new MobileSettingsModel();

        public object Clone()
        {
            string json = JsonConvert.SerializeObject(this);
            return JsonConvert.DeserializeObject<MobileSettingsExModel>(json) as MobileSettingsExModel;
            
        }
    }
}
