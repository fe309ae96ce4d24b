using System.Drawing;
using OpenCvSharp;
using Point = System.Drawing.Point;

namespace EvlaZo.GameHotKey.Smartkeys.SmartWheel
{
    /// <summary>
    /// 智能滚轮图片: the image a smart wheel looks for in a grid cell of the screen, what the
    /// wheel does once found (click or slide), and the point it was found at on the phone.
    /// </summary>
    public class SmartWhellImageElement
    {
        public string ImageName { get; set; }

        public string PerformActions { get; set; }

        public Point SetUpGridSize { get; set; }

        public Point SelectedGridLoction { get; set; }

        public float Sim { get; set; }

        public Point OffsetPoint { get; set; }

        public bool RollerDirectionFlip { get; set; }

        public int WheelSpeed { get; set; }

        public int WheelRange { get; set; }

        public Mat ImageMat { get; set; }

        public int HandleMode { get; set; }

        public Point FindPoint { get; set; }
    }
}
