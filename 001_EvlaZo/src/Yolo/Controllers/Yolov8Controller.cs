using System.Collections.Generic;
using EvlaZo.Yolo.Helpers;

namespace EvlaZo.Yolo.Controllers
{
    /// <summary>
    /// Yolov8检测控制器: as Yolov5, for the output layout without objectness.
    /// </summary>
    public class Yolov8Controller : Yolov5Controller
    {
        /// <summary>
        /// 初始化Yolo检测
        /// </summary>
        /// <param name="modelPath">模型路径</param>
        /// <param name="useCuda">是否使用cuda</param>
        public Yolov8Controller(string modelPath, bool useCuda = false) : base(modelPath, useCuda)
        {
        }

        /// <summary>
        /// Output [1, 4 + classes, candidates].
        /// </summary>
        protected override List<(float Cx, float Cy, float W, float H, float Score, int Class)> Decode(float[] output, int[] dims, float confThres)
        {
            return YoloHelpers.DecodeV8(output, dims[1], dims[2], confThres);
        }
    }
}
