using EvlaZo.Setting;

namespace EvlaZo.View.SettingView.Model
{
    /// <summary>
    /// Saved window placement. Each height starts at the same default window height, so a new
    /// device opens at that size in either orientation.
    /// </summary>
    public class WindowLoctionModel
    {
        /// <summary>
        /// X坐标
        /// </summary>
        public int LoctionX { get; set; } = 0;

       
        /// <summary>
        /// Y坐标
        /// </summary>
        public int LoctionY { get; set; } = 0;

        /// <summary>
        /// 高度
        /// </summary>
        public int LoctionH { get; set; } = SettingConstant.MOBILE_DEFAULT_WINDOW_HEIGHT;

        /// <summary>
        /// 横屏高度
        /// </summary>
        public int LoctionVerH { get; set; } = SettingConstant.MOBILE_DEFAULT_WINDOW_HEIGHT;

        /// <summary>
        /// 竖屏高度
        /// </summary>
        public int LoctionHorH { get; set; } = SettingConstant.MOBILE_DEFAULT_WINDOW_HEIGHT;
    }
}
