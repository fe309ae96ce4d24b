using System;
using System.Collections.Generic;
using OpenCvSharp;
using EvlaZo.GameHotKey.SmartCastings;
using Point = System.Drawing.Point;

namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 多点找色: ColorArgb must be found at each of MultiplePoints, or anywhere inside ColorRect
    /// within ColroOffset; ColorStr is the colour as written in the line.
    /// </summary>
    public class CommandForFindMultiplePointsColor : CommandForBase, IDisposable
    {
        public string ColorStr { get; set; }
        public ColorARGB ColorArgb { get; set; } = new ColorARGB();
        public List<Point> MultiplePoints { get; set; } = new List<Point>();
        public Rect ColorRect { get; set; }
        public int ColroOffset { get; set; }

        public void Dispose()
        {
            MultiplePoints?.Clear();
        }
    }
}
