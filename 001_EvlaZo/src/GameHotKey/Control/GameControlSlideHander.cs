using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using EvlaZo.Common;
using static EvlaZo.Common.GameHotkeyConstant;

namespace EvlaZo.GameHotKey.Control
{
    /// <summary>
    /// 视角滑动 滑动视角控制处理类
    /// </summary>
    class GameControlSlideHander
    {
        /// <summary>
        /// Lazy singleton without a lock; two threads calling at the same time can each create an
        /// instance.
        /// </summary>
        private static volatile GameControlSlideHander instance;

        private int slidePixel = SIDE_PERSPECTIVE_DEFAULT;

        /**
         * 滑动区域的结构对应关系图表
         */
        private ConcurrentDictionary<string, ConcurrentDictionary<string, Point>> slideTab = null;

        /**
         * 滑动按键方向
         */
        private object orientation = null;

        /**
         * 中心点
         */
        private Point centerPoint;

        public static GameControlSlideHander getInstance()
        {
            if (instance == null)
            {
                instance = new GameControlSlideHander();
            }
            return instance;
        }

        private GameControlSlideHander() { }

        /**
          * 初始化视角滑动的中心点
          * @param inputkeys
          * @return
          */
        public ConcurrentDictionary<string, Point> initSlideCenterPoint(ConcurrentDictionary<string, ConcurrentDictionary<string, object>> inputkeys, int slidePixel)
        {
            //滑动返回结果值
            ConcurrentDictionary<string, Point> vis = new ConcurrentDictionary<string, Point>();
            //用于记录上下左右做什么方向键的对象 防止改键
            slideTab = new ConcurrentDictionary<string, ConcurrentDictionary<string, Point>>();
            foreach (string keyCode in inputkeys.Keys)
            {
                if (keyCode != null)
                {
                    ConcurrentDictionary<string, object> vlp = inputkeys[keyCode];
                    if (vlp.ContainsKey(ToolboxType.SLIDE_PERSPECTIVEL.ToString()))
                    {
                        //确定当前按键方向是那一个
                        orientation = vlp[ORIENTATION_FIELD];
                        //获取当前键中心点
                        var centerPointObj = vlp[ToolboxType.SLIDE_PERSPECTIVEL.ToString()];
                        if (centerPointObj != null&&orientation!=null)
                        {
                            centerPoint = (Point)centerPointObj;
                            ConcurrentDictionary<string, Point> vlp1 = new ConcurrentDictionary<string, Point>();
                            vlp1.TryAdd(keyCode, centerPoint);
                            slideTab.TryAdd(orientation.ToString(), vlp1);
                        }
                    }
                }
            }
            // Needs at least two orientations. The indexer then throws KeyNotFoundException if any
            // of UP, DOWN, LEFT or RIGHT is missing, so the null branches below cannot be reached
            // for missing keys.
            if (slideTab != null && slideTab.Count > 1)
            {
                ConcurrentDictionary<string, Point> up = slideTab[KEY.UP.ToString()];
                ConcurrentDictionary<string, Point> down = slideTab[KEY.DOWN.ToString()];
                ConcurrentDictionary<string, Point> left = slideTab[KEY.LEFT.ToString()];
                ConcurrentDictionary<string, Point> right = slideTab[KEY.RIGHT.ToString()];
                string UP;
                string DOWN;
                string LEFT;
                string RIGHT;
                if (up != null)
                {
                    //取得向上移动的键
                    string Vkey = null;
                    // Each inner table holds one key, so this loop takes that key.
                    foreach (string k in up.Keys)
                    {
                        Vkey = k;
                    }
                    UP = Vkey;
                    vis.TryAdd(UP, new Point(0, -slidePixel));
                }
                else
                {
                    UP = "null";
                }
                if (down != null)
                {
                    string Vkey = null;
                    foreach (string k in down.Keys)
                    {
                        Vkey = k;
                    }
                    DOWN = Vkey;
                    vis.TryAdd(DOWN, new Point(0, slidePixel));
                }
                else
                {
                    DOWN = "null";
                }
                if (left != null)
                {
                    string Vkey = null;
                    foreach (string k in left.Keys)
                    {
                        Vkey = k;
                    }
                    LEFT = Vkey;
                    vis.TryAdd(LEFT, new Point(-slidePixel, 0));
                }
                else
                {
                    LEFT = "null";
                }
                if (right != null)
                {
                    string Vkey = null;
                    foreach (string k in right.Keys)
                    {
                        Vkey = k;
                    }
                    RIGHT = Vkey;
                    vis.TryAdd(RIGHT, new Point(slidePixel, 0));
                }
                else
                {
                    RIGHT = "null";
                }//上下左右移动初始化,先判断对应的键是否存在
                // This pair is checked on up and down, yet it adds the LEFT+UP combinations.
                if (up != null && down != null)
                {
                    vis.TryAdd(LEFT + UP, new Point(-slidePixel, -slidePixel));
                    vis.TryAdd(UP + LEFT, new Point(-slidePixel, -slidePixel));
                }
                if (left != null && down != null)
                {
                    vis.TryAdd(LEFT + DOWN, new Point(-slidePixel, slidePixel));
                    vis.TryAdd(DOWN + LEFT, new Point(-slidePixel, slidePixel));
                }
                if (right != null && up != null)
                {
                    vis.TryAdd(RIGHT + UP, new Point(slidePixel, -slidePixel));
                    vis.TryAdd(UP + RIGHT, new Point(slidePixel, -slidePixel));
                }
                if (right != null && down != null)
                {
                    vis.TryAdd(RIGHT + DOWN, new Point(slidePixel, slidePixel));
                    vis.TryAdd(DOWN + RIGHT, new Point(slidePixel, slidePixel));
                }
            }
            return vis;
        }

        /**
         * 设置偏移量
         * @param slidePixel
         */
        public void setSlidePixel(int slidePixel)
        {
            this.slidePixel = slidePixel;
        }

        /**
         * 获取偏移量
         * @return
         */
        public int getSlidePixel()
        {
            return slidePixel;
        }
    }
}
