/*
 * Recycles Coordinate objects. GetCoordinate pops a stored instance and overwrites its offsets and
 * handle mode, or builds a new one when the stack is empty. ReturnCoordinate pushes an instance
 * back so it can be reused. Both go through one static lock, so every pool instance in the process
 * waits on the same object.
 */
using System;
using System.Collections.Generic;

namespace EvlaZo.Control.GameHotKey.Control
{
    /// <summary>
    /// 坐标池处理类
    /// </summary>
    public class GameMouseLockedPool : IDisposable
    {
        /// <summary>
        /// 坐标池列表
        /// </summary>
        private readonly Stack<Coordinate> pool;

        /// <summary>
        /// 坐标池处理
        /// </summary>
        public GameMouseLockedPool()
        {
            // Last-in, first-out: the most recently returned coordinate is the next one handed
            // out.
            pool = new Stack<Coordinate>();
        }

        /// <summary>
        /// 销毁坐标池
        /// </summary>
        public void Dispose()
        {
            if(pool != null) pool.Clear();
        }

        /// <summary>
        /// 获取坐标
        /// </summary>
        /// <param name="offsetx"></param>
        /// <param name="offsety"></param>
        /// <param name="handleMode"></param>
        /// <returns></returns>
        public Coordinate GetCoordinate(int offsetx, int offsety, HandleMode handleMode)
        {
            lock (lockObject)
            {
                Coordinate c = null;
                if (pool.Count > 0)
                {
                    c = pool.Pop();
                }

                // A null pushed through ReturnCoordinate comes back out of Pop, so this branch
                // also replaces it with a fresh object.
                if (c == null)
                {
                    //池子中没有元素，自己创建一个对象出来返回
                    c = new Coordinate()
                    {
                        Offset_X = offsetx,
                        Offset_Y = offsety,
                        HandleMode = handleMode
                    };
                }
                else
                {
                    //池子中拿出来一个对象
                    c.Offset_X = offsetx;
                    c.Offset_Y = offsety;
                    c.HandleMode = handleMode;
                }
                return c;
            }
        }

        /// <summary>
        /// 返回坐标
        /// </summary>
        /// <param name="coordinate"></param>
        public void ReturnCoordinate(Coordinate coordinate)
        {
            lock (lockObject)
            {
                // Callers must stop using an object once it is returned, since the next
                // GetCoordinate overwrites all three fields of that same instance.
                pool.Push(coordinate);
            }
        }

        /// <summary>
        /// 线程锁
        /// </summary>
        private static object lockObject = new object();
    }
}
