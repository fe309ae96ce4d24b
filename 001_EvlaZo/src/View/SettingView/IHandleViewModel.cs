/*
 * Declares setup from the main settings view model and refresh from a mobile settings model.
 */
using EvlaZo.Pages;
using EvlaZo.View.SettingView.Model;

namespace EvlaZo.View.SettingView
{
    public interface IHandleViewModel
    {
        void InitData(SettingsMainViewModel settingsMainViewModel);
        void RefreshData(MobileSettingsModel mobileSettingsModel, DevViewModel devViewModel = null);
    }
}
