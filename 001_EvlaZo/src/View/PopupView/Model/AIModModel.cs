namespace EvlaZo.View.PopupView.Model
{
    /// <summary>
    /// AI 辅助模型
    /// </summary>
    public class AIModModel
    {
        /// <summary>
        /// 选项名称
        /// </summary>
        public string Name
        {
            get; set;
        }
        /// <summary>
        /// 模型下载路径
        /// </summary>
        public string DownloadUrl
        {
            get; set;
        }
        /// <summary>
        /// 模型本地路径
        /// </summary>
        public string LocalPath
        {
            get; set;
        }

        /// <summary>
        /// 是否为在线数据标识
        /// </summary>
        public bool IsOnlineDataFlag
        {
            // Defaults to false, so a new model is not marked as online data until this is set
            // explicitly.
            get; set;
        } = false;
    }
}
