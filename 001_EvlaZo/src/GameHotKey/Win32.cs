using System.Runtime.InteropServices;

namespace EvlaZo.GameHotKey
{
    public static class Win32
    {

        /// <summary>
        /// Returns false on failure, and then point is not a valid result. Coordinates are screen
        /// pixels.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(ref POINT point);

        /// <summary>
        /// The POINT structure defines the x- and y- coordinates of a point.
        /// </summary>
        public struct POINT
        {
            /// <summary>
            /// Specifies the x-coordinate of the point.
            /// </summary>
            public int X;

            /// <summary>
            /// Specifies the y-coordinate of the point.
            /// </summary>
            public int Y;
        }
    }
}
