using EvlaZo.Common;

namespace EvlaZo.Helper
{
    /// <summary>
    /// The shared random source of the game-key controllers: one RandomHelper behind a lock, since
    /// several controller threads draw from it at once. Both ends of a range are included.
    /// </summary>
    public class RandomTool
    {
        public static readonly RandomTool Instance = new RandomTool();

        private readonly RandomHelper _random = new RandomHelper();
        private readonly object _lock = new object();

        private RandomTool()
        {
        }

        /// <summary>
        /// A whole number from min to max, both included; null when min is above max.
        /// </summary>
        public int? RandomInt(int min, int max)
        {
            if (min > max)
            {
                return null;
            }
            lock (_lock)
            {
                return max == int.MaxValue ? _random.GetRandomInt(min, max) : _random.GetRandomInt(min, max + 1);
            }
        }

        /// <summary>
        /// A jitter from -range to range, both included; null when range is negative.
        /// </summary>
        public int? RandomInt(int range)
        {
            return RandomInt(-range, range);
        }

        /// <summary>
        /// As RandomInt, with the two bounds given in either order.
        /// </summary>
        public int? RandomIntEX(int a, int b)
        {
            return a <= b ? RandomInt(a, b) : RandomInt(b, a);
        }

        /// <summary>
        /// A number from 0 up to (not including) 1.
        /// </summary>
        public double RandomDouble()
        {
            lock (_lock)
            {
                return _random.GetRandomDouble();
            }
        }

        /// <summary>
        /// A number from min up to (not including) max.
        /// </summary>
        public double RandomDouble(double min, double max)
        {
            return min + RandomDouble() * (max - min);
        }

        /// <summary>
        /// A float from min up to (not including) max.
        /// </summary>
        public float RandomRange(float min, float max)
        {
            return (float)RandomDouble(min, max);
        }

        /// <summary>
        /// A float factor from 0 up to (not including) 1.
        /// </summary>
        public float FastRandomFactor()
        {
            return (float)RandomDouble();
        }

        /// <summary>
        /// True or false with even odds (a positive or negative sign).
        /// </summary>
        public bool? RandomPN()
        {
            lock (_lock)
            {
                return _random.GetRandomInt(0, 2) == 1;
            }
        }
    }
}
