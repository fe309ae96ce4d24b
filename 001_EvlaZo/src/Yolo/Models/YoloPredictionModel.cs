using SkiaSharp;

namespace EvlaZo.Yolo.Models
{
    /// <summary>
    /// One object the detector found: its label, its box on the image and its confidence.
    /// </summary>
    public class YoloPredictionModel
    {
        public YoloLabel Label { get; set; }

        public SKRect Rectangle { get; set; }

        public float? Score { get; set; }
    }
}
