namespace EvlaZo.Model.ShowTip
{
    /// <summary>
    /// By default it shows an empty message with no buttons, no switch target and no one-time
    /// limit.
    /// </summary>
    public class ShowTipModel
    {
        /// <summary>
        /// 提示内容
        /// </summary>
        public string? ShowContent { get; set; } = string.Empty;
        /// <summary>
        /// 显示按钮：确定、取消
        /// </summary>
        public bool ShowBottomControl { get; set; } = false;

        /// <summary>
        /// 确定后，切换的控件界面
        /// </summary>
        public string YesClickSwitchControl { get; set; } = string.Empty;

        /// <summary>
        /// 仅且弹出一次提示
        /// </summary>
        public bool IsShowOneTimeControl { get; set; } = false;
    }
}
