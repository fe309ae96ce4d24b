// Stand-in for OpenCvSharp.Extensions.BitmapConverter: copies a System.Drawing.Bitmap's pixels
// into an OpenCV Mat (8-bit grey, BGR or BGRA, as the bitmap's pixel format gives).
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace OpenCvSharp.Extensions
{
    public static class BitmapConverter
    {
        public static Mat ToMat(this Bitmap src)
        {
            if (src == null)
            {
                throw new ArgumentNullException(nameof(src));
            }
            MatType type;
            switch (src.PixelFormat)
            {
                case PixelFormat.Format8bppIndexed:
                    type = MatType.CV_8UC1;
                    break;
                case PixelFormat.Format24bppRgb:
                    type = MatType.CV_8UC3;
                    break;
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format32bppRgb:
                    type = MatType.CV_8UC4;
                    break;
                default:
                    // Any other layout is redrawn as 32-bit BGRA first.
                    using (var converted = new Bitmap(src.Width, src.Height, PixelFormat.Format32bppArgb))
                    {
                        using (var g = Graphics.FromImage(converted))
                        {
                            g.DrawImage(src, new Rectangle(0, 0, src.Width, src.Height));
                        }
                        return ToMat(converted);
                    }
            }

            var dst = new Mat(src.Height, src.Width, type);
            var data = src.LockBits(new Rectangle(0, 0, src.Width, src.Height), ImageLockMode.ReadOnly, src.PixelFormat);
            try
            {
                CopyRows(data.Scan0, data.Stride, dst.Data, (int)dst.Step(), src.Width * dst.ElemSize(), src.Height);
            }
            finally
            {
                src.UnlockBits(data);
            }
            return dst;
        }

        private static unsafe void CopyRows(IntPtr from, int fromStride, IntPtr to, int toStride, int rowBytes, int rows)
        {
            byte* s = (byte*)from;
            byte* d = (byte*)to;
            for (int y = 0; y < rows; y++)
            {
                Buffer.MemoryCopy(s + (long)y * fromStride, d + (long)y * toStride, rowBytes, rowBytes);
            }
        }
    }
}
