namespace EvlaZo.GameHotKey.Controller
{
    public class GameControllerSendLineModel
    {
        /// <summary>
        /// 发送点间隙
        /// 该设置影响每个段进制发送的消息间的间隔
        /// 单位毫秒
        /// </summary>
        public double IntervalDelay { get; set; } = 20d;
        /// <summary>
        /// 等分次数
        /// 该设置影响发送的线段区分的段落
        /// </summary>
        public double IntervalTimes { get; set; } = 25d;
        /// <summary>
        /// 同步发送-插值模式与网格模式只能有一个生效
        /// 该设置影响两个相同长度的线段是否同步发送
        /// 即无论之前的线段长短，都全部使用相同时间轴进行坐标发送。
        /// </summary>
        public bool IsSyncFlag { get; set; } = false;
        /// <summary>
        /// 后置等待
        /// 该设置影响不同线段坐标发送的间隔
        /// </summary>
        public int BackDelayTime { get; set; } = 0;
    }
}
