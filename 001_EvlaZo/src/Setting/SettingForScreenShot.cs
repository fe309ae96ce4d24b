using System.Windows;
using System.Windows.Controls;
using EvlaZo.Helper;

namespace EvlaZo.Setting
{
    /// <summary>
    /// The screenshot page of SoftwareSetting: where a screenshot goes (file, clipboard or phone),
    /// the file type and the JPG quality. The choices are kept in the global settings, which the
    /// screenshot code reads.
    /// </summary>
    public class SettingForScreenShot
    {
        private SoftwareSetting formSetting;

        /// <summary>
        /// Set while initDatum checks the stored buttons, so that this does not save them again.
        /// </summary>
        private bool loading;

        public SettingForScreenShot(SoftwareSetting formSetting)
        {
            this.formSetting = formSetting;
            formSetting.ImageQualitySlider.showSlider.Minimum = 1;
            formSetting.ImageQualitySlider.showSlider.Maximum = 100;
            formSetting.ImageQualitySlider.showSlider.ValueChanged += ImageQuality_ValueChanged;
        }

        public void initDatum()
        {
            var model = GlobalConfigHelper.Instance.SettingsModel;
            loading = true;
            switch (model.ScreenShotSaveMode)
            {
                case SettingConstans.CUT_SAVE_CLIP_MODE:
                    formSetting.SaveToClipboard.IsChecked = true;
                    break;
                case SettingConstans.CUT_SAVE_PHONE_MODE:
                    formSetting.SaveToMobile.IsChecked = true;
                    break;
                default:
                    formSetting.SaveToFile.IsChecked = true;
                    break;
            }
            switch (model.ScreenShotSaveFileType)
            {
                case SettingConstans.CUT_SAVE_FILE_PNG_TYPE:
                    formSetting.PNG.IsChecked = true;
                    break;
                case SettingConstans.CUT_SAVE_FILE_BMP_TYPE:
                    formSetting.BMP.IsChecked = true;
                    break;
                default:
                    formSetting.JPG.IsChecked = true;
                    break;
            }
            formSetting.ImageQualitySlider.showSlider.Value = model.ScreenShotSaveFileQuality;
            loading = false;
            ShowFileOptions();
        }

        /// <summary>
        /// The file type and quality rows apply only to saving to a file; quality only to JPG.
        /// </summary>
        private void ShowFileOptions()
        {
            bool toFile = formSetting.SaveToFile.IsChecked == true;
            formSetting.PicTypeGrid.Visibility = toFile ? Visibility.Visible : Visibility.Collapsed;
            formSetting.JPGImageSetGrid.Visibility = toFile && formSetting.JPG.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            formSetting.ShowImageQuality.Text = ((int)formSetting.ImageQualitySlider.showSlider.Value).ToString();
        }

        public void Radio_Checked(object sender, RoutedEventArgs e)
        {
            if (!loading)
            {
                RadioButton radio = sender as RadioButton;
                if (radio == formSetting.SaveToFile) Save("ScreenShotSaveMode", SettingConstans.CUT_SAVE_FILE_MODE);
                else if (radio == formSetting.SaveToClipboard) Save("ScreenShotSaveMode", SettingConstans.CUT_SAVE_CLIP_MODE);
                else if (radio == formSetting.SaveToMobile) Save("ScreenShotSaveMode", SettingConstans.CUT_SAVE_PHONE_MODE);
                else if (radio == formSetting.JPG) Save("ScreenShotSaveFileType", SettingConstans.CUT_SAVE_FILE_JPG_TYPE);
                else if (radio == formSetting.PNG) Save("ScreenShotSaveFileType", SettingConstans.CUT_SAVE_FILE_PNG_TYPE);
                else if (radio == formSetting.BMP) Save("ScreenShotSaveFileType", SettingConstans.CUT_SAVE_FILE_BMP_TYPE);
            }
            ShowFileOptions();
        }

        private void ImageQuality_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!loading)
            {
                Save("ScreenShotSaveFileQuality", (int)e.NewValue);
            }
            formSetting.ShowImageQuality.Text = ((int)e.NewValue).ToString();
        }

        private void Save(string name, int value)
        {
            GlobalConfigHelper.Instance.SaveByAttribute(name, value);
        }
    }
}
