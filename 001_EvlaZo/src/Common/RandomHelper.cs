/*
 * Wraps a single Random instance to give bounded integers, doubles in [0,1) and an in-place array
 * shuffle.
 */
using System;

namespace EvlaZo.Common
{
    public class RandomHelper
    {
        private Random _random;

        public RandomHelper()
        {
            _random = new Random();
        }

        /// <summary>
        /// 随机生成整数 minNum和maxNum之间的整数含minNum但不含maxNum
        /// </summary>
        /// <param name="minNum"></param>
        /// <param name="maxNum"></param>
        /// <returns></returns>
        public int GetRandomInt(int minNum, int maxNum)
        {
            // Returns minNum when both bounds are equal and throws ArgumentOutOfRangeException
            // when minNum exceeds maxNum.
            return _random.Next(minNum, maxNum);
        }

        /// <summary>
        /// 该方法用于(0~1)随机选择一实数
        /// </summary>
        /// <returns></returns>
        public double GetRandomDouble()
        {
            // NextDouble can return 0 but never 1.
            return _random.NextDouble();
        }
        /// <summary>
        /// 传入数组乱序对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="arr"></param>
        public void GetRandomArray<T>(T[] arr)
        {
            // Makes arr.Length swaps between two independently drawn indices, which may be the
            // same; an empty array is left unchanged and a null one throws.
            for (int x = 0, len = arr.Length; x < len; x++)//该方法用于对数组对象进行随机排序
            {//数组元素随机交换位置
                int y = GetRandomInt(0, arr.Length);
                int z = GetRandomInt(0, arr.Length);
                T temp = arr[y];
                arr[y] = arr[z];
                arr[z] = temp;
            }
        }
    }
}
