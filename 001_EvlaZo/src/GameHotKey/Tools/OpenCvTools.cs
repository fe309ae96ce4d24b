/*
 * Resets OpenCV rect, point and size structs to zero in place through ref, and tests whether each
 * counts as empty.
 */
using OpenCvSharp;

namespace EvlaZo.GameHotKey.Tools
{
    public static class OpenCvTools
    {

        public static void EmptyRect(ref OpenCvSharp.Rect rect)
        {
            rect.X = 0;
            rect.Y = 0;
            rect.Width = 0;
            rect.Height = 0;
        }

        public static void EmptyPoint(ref OpenCvSharp.Point point)
        {
            point.X = 0;
            point.Y = 0;
        }

        public static void EmptySize(ref OpenCvSharp.Size size)
        {
            size.Width = 0;
            size.Height = 0;
        }

        public static bool IsEmptyRect(OpenCvSharp.Rect rect)
        {
            // Empty when X or Y is negative or Width or Height is zero; (5,5,0,10) is empty,
            // (0,0,10,10) is not.
            return !(rect.X >= 0 && rect.Y >= 0 && rect.Width != 0 && rect.Height != 0);
        }

        public static bool IsEmptyPoint(OpenCvSharp.Point point)
        {
            // Empty only when both coordinates are zero; (0,3) is not empty.
            return point.X == 0 && point.Y == 0;
        }

        public static bool IsEmptySize(OpenCvSharp.Size size)
        {
            return size.Width == 0 && size.Height == 0;
        }

    }
}
