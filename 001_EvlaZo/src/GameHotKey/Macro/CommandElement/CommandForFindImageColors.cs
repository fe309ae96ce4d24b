/*
 * Holds the settings of one macro command that looks for image colors: a handle number, a point
 * handle, a click offset, two grid points, a logical flag, a color range and a list of RGB colors.
 * The constructor stores the plain values and parses the two grid strings into Points. The
 * large-image grid is written "a*b" and the small-image position "a-b", each part read by
 * StringHelper.ParseInt with 0 as its second argument. A string that does not fit its pattern
 * gives Point.Empty instead of throwing, so callers cannot tell a bad string from a real (0, 0).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EvlaZo.Common;
using EvlaZo.GameHotKey.SmartCastings;

namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    public class CommandForFindImageColors
    {
        /// <summary>
        /// 手柄号
        /// </summary>
        public int HandNum { get; set; }
        /// <summary>
        /// 点位句柄
        /// </summary>
        public string PointHandle { get; set; }
        /// <summary>
        /// 点击偏移
        /// </summary>
        public Point TargetPointOffset { get; set; }
        /// <summary>
        /// 大图坐标
        /// </summary>
        public Point SrcImageGrid { get; set; }
        /// <summary>
        /// 小图坐标
        /// </summary>
        public Point SrcImageGridPosition { get; set; }
        /// <summary>
        /// 逻辑判断
        /// </summary>
        public bool LogicalReplacementFlag { get; set; }
        /// <summary>
        /// 取色范围
        /// </summary>
        public int ColorRange { get; set; }
        /// <summary>
        /// 数据
        /// </summary>
        public List<ColorRGB> ColorList { get; set; }
        /// <summary>
        /// 构造
        /// </summary>
        public CommandForFindImageColors(int handnum, string posHandle, int offsetX, int offsetY, string grid, string gridPos, bool logicalReplacementFlag, int colorRange, List<ColorRGB> colorsList)
        {
            this.HandNum = handnum;
            this.PointHandle = posHandle;
            // The two separate offsets are packed into one Point.
            this.TargetPointOffset = new Point(offsetX, offsetY);
            this.SrcImageGrid = InitImageGrid(grid);
            this.SrcImageGridPosition = InitImageGridPosition(gridPos);
            this.LogicalReplacementFlag = logicalReplacementFlag;
            this.ColorRange = colorRange;
            // The list passed in is stored as the same reference, so later changes the caller
            // makes to it show up here.
            this.ColorList = colorsList;
        }
        /// <summary>
        /// 初始化大图坐标
        /// </summary>
        private Point InitImageGrid(string grid)
        {
            try
            {
                // For "3*4" the split gives two parts and the result is (3, 4). A string with no
                // '*', or with more than one, such as "3*4*5", falls through to Point.Empty. A
                // null string throws inside the try and also ends as Point.Empty.
                if (grid.Contains("*"))
                {
                    string[] arry = grid.Split('*');
                    if (arry != null && arry.Length == 2)
                    {
                        return new Point(StringHelper.ParseInt(arry[0], 0), StringHelper.ParseInt(arry[1], 0));
                    }
                }
            }
            catch (Exception)
            {}
            return Point.Empty;
        }

        /// <summary>
        /// 初始化小图
        /// </summary>
        private Point InitImageGridPosition(string gridPosition)
        {
            try
            {
                // Because '-' is the separator, a negative part cannot be written: "-1-2" splits
                // into three parts and gives Point.Empty, while "2-5" gives (2, 5).
                if (gridPosition.Contains("-"))
                {
                    string[] arry = gridPosition.Split('-');
                    if (arry != null && arry.Length == 2)
                    {
                        return new Point(StringHelper.ParseInt(arry[0], 0), StringHelper.ParseInt(arry[1], 0));
                    }
                }
            }
            catch (Exception)
            {}
            return Point.Empty;
        }
    }
}
