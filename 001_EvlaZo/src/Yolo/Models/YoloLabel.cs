using EvlaZo.Yolo.Types;

namespace EvlaZo.Yolo.Models
{
    /// <summary>
    /// One class the model detects: its index in the model's output and its name.
    /// </summary>
    public class YoloLabel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public YoloLabelTypes Kind { get; set; } = YoloLabelTypes.Generic;
    }
}
