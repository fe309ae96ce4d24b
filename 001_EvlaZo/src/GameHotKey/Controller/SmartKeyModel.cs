/*
 * One key entry from the config JSON: Chinese and English display labels, the model's detection
 * label, and a macro.
 */
namespace EvlaZo.GameHotKey.Controller
{
    public class SmartKeyModel
    {
        public string LabelCn { get; set; } = null;
        public string LabelEn { get; set; } = null;
        public string Label { get; set; } = null;
        public string Macro { get; set; } = null;
    }
}
