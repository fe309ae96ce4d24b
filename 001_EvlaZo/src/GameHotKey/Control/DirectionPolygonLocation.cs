/*
 * Settable screen points for one ring of a direction pad around a centre: four axis points, eight
 * diagonal points named primary direction first, and four corner points.
 */
using System.Drawing;

namespace EvlaZo.GameHotKey.Control
{
    public class DirectionPolygonLocation
    {
        public Point p_Up { get; set; }
        public Point p_Down { get; set; }
        public Point p_Left { get; set; }
        public Point p_Right { get; set; }
        //上左
        public Point p_Up_Left { get; set; }
        //上右
        public Point p_Up_Right { get; set; }
        //下左
        public Point p_Down_Left { get; set; }
        //下右
        public Point p_Down_Right { get; set; }
        //左上
        public Point p_Left_Up { get; set; }
        //左下
        public Point p_Left_Down { get; set; }
        //右上
        public Point p_Right_Up { get; set; }
        //右下
        public Point p_Right_Down { get; set; }

        /// <summary>
        /// Corner points lie a full radius out on both axes, e.g. RU at (cx+r, cy−r).
        /// </summary>
        public Point LU_EX_POS { get; set; }
        public Point LD_EX_POS { get; set; }
        public Point RD_EX_POS { get; set; }
        public Point RU_EX_POS { get; set; }
    }
}
