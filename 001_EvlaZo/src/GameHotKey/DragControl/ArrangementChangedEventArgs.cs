using System;
using System.Windows;

namespace EvlaZo.GameHotKey.DragControl
{
    /// <summary>
    /// 表示大小/位置调整完成后尺寸变化后的数据
    /// </summary>
    public class ArrangementChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 初始化<see cref="ArrangementChangedEventArgs"/>类的新实例。
        /// </summary>
        /// <param name="oldArrangement">原始尺寸/坐标</param>
        /// <param name="newArrangement">调整后尺寸/坐标</param>
        public ArrangementChangedEventArgs(Rect oldArrangement, Rect newArrangement)
        {
            // Both rectangles hold a position and size in the parent Canvas coordinates, as given
            // by GetLocation and the width and height getters.
            this.OldArrangement = oldArrangement;
            this.NewArrangement = newArrangement;
        }
        /// <summary>
        /// 原始尺寸/坐标
        /// </summary>
        public Rect OldArrangement { get; private set; }

        /// <summary>
        /// 调整后尺寸/坐标
        /// </summary>
        public Rect NewArrangement { get; private set; }
    }
}
