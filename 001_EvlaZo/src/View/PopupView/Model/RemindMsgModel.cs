using System.Windows.Media;

namespace EvlaZo.View.PopupView.Model
{
    /// <summary>
    /// 提醒消息数据
    /// </summary>
    public class RemindMsgModel
    {
        /// <summary>
        /// 提醒消息数据类型
        /// </summary>
        public RemindMsgType RemindMsgType { get; set; } = RemindMsgType.WebMsg;

        /// <summary>
        /// 提醒消息
        /// </summary>
        public string RemindMsg { get; set; }

        /// <summary>
        /// 提醒打开链接
        /// </summary>
        public string RemindUrl { get; set; }


        /// <summary>
        /// 背景颜色
        /// </summary>
        public Brush RemindBgColor { get; set; }
    }
}
