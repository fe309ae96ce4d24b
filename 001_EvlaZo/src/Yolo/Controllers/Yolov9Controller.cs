namespace EvlaZo.Yolo.Controllers
{
    /// <summary>
    /// Yolov9检测控制器
    /// </summary>
    public class Yolov9Controller : Yolov8Controller
    {
        /// <summary>
        /// 初始化Yolo检测
        /// </summary>
        /// <param name="modelPath">模型路径</param>
        /// <param name="useCuda">是否使用cuda</param>
        public Yolov9Controller(string modelPath, bool useCuda = false) : base(modelPath, useCuda)
        {
        }
    }
}
