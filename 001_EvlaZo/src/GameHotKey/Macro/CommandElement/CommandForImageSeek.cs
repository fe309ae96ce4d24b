using System;
using System.Drawing;
using OpenCvSharp;
using EvlaZo.Common;
using Point = System.Drawing.Point;

namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 找图: finds TargetImageName inside TargetFindRect, or inside one cell of the frame cut
    /// into a SrcImageGrid ("cols*rows") at SrcImageGridPosition ("col-row"); PointHandle says
    /// what to do with the point found.
    /// </summary>
    public class CommandForImageSeek : CommandForBase
    {
        public int HandNum { get; set; }
        public string TargetImageName { get; set; }
        public bool? IsContinue { get; set; }
        public string PointHandle { get; set; }
        public Point TargetPointOffset { get; set; }
        public float FindSim { get; set; }
        public Rect TargetFindRect { get; set; }
        public Point SrcImageGrid { get; set; } = Point.Empty;
        public Point SrcImageGridPosition { get; set; } = Point.Empty;

        /// <summary>
        /// "A*B" gives (A,B); any other text gives Point.Empty.
        /// </summary>
        public Point InitImageGrid(string grid)
        {
            return ParsePair(grid, '*');
        }

        /// <summary>
        /// "A-B" gives (A,B); any other text gives Point.Empty.
        /// </summary>
        public Point InitImageGridPosition(string gridPosition)
        {
            return ParsePair(gridPosition, '-');
        }

        private static Point ParsePair(string text, char separator)
        {
            if (string.IsNullOrEmpty(text) || !text.Contains(separator.ToString()))
            {
                return Point.Empty;
            }
            string[] arry = text.Split(separator);
            if (arry.Length != 2)
            {
                return Point.Empty;
            }
            return new Point(StringHelper.ParseInt(arry[0], 0), StringHelper.ParseInt(arry[1], 0));
        }
    }
}
