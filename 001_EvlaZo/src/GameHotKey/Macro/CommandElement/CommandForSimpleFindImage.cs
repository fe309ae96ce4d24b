using System;
using OpenCvSharp;
using Point = System.Drawing.Point;

namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 简单找图: finds ImageMat (the picture ImageName) with similarity Sim in the cell GridLoc of
    /// the frame cut into GirdSize columns and rows.
    /// </summary>
    public class CommandForSimpleFindImage : CommandForBase, IDisposable
    {
        public Point _girdSize;
        public Point _gridLoc;

        public string ImageName { get; set; }
        public float Sim { get; set; }
        public Point GirdSize { get => _girdSize; set => _girdSize = value; }
        public Point GridLoc { get => _gridLoc; set => _gridLoc = value; }
        public Mat ImageMat { get; set; }

        public void Dispose()
        {
            ImageMat?.Dispose();
            ImageMat = null;
        }
    }
}
