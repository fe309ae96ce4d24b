using EvlaZo.View.SettingView.Model;

namespace EvlaZo.Helper
{
    /// <summary>
    /// The global settings as GlobalConfigHelper keeps them; every member is GlobalSettingsModel's.
    /// </summary>
    public class GlobalConfig : GlobalSettingsModel
    {
    }
}
