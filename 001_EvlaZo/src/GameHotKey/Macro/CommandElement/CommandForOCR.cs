using OpenCvSharp;

namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 文字识别 of OriginalRect, given in the stored phone resolution.
    /// </summary>
    public class CommandForOCR : CommandForBase
    {
        public Rect OriginalRect { get; set; }
    }
}
