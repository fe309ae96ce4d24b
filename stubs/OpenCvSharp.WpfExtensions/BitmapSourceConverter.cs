// Stand-in for OpenCvSharp.WpfExtensions.BitmapSourceConverter: copies pixels between WPF
// BitmapSources (and System.Drawing bitmaps) and OpenCV Mats (8-bit grey, BGR or BGRA).
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OpenCvSharp.WpfExtensions
{
    public static class BitmapSourceConverter
    {
        public static Mat ToMat(this BitmapSource source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            MatType type;
            var format = source.Format;
            if (format == PixelFormats.Gray8)
            {
                type = MatType.CV_8UC1;
            }
            else if (format == PixelFormats.Bgr24)
            {
                type = MatType.CV_8UC3;
            }
            else if (format == PixelFormats.Bgra32 || format == PixelFormats.Pbgra32 || format == PixelFormats.Bgr32)
            {
                type = MatType.CV_8UC4;
            }
            else
            {
                // Any other layout is converted to 32-bit BGRA first.
                return ToMat(new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0));
            }

            var mat = new Mat(source.PixelHeight, source.PixelWidth, type);
            int stride = (int)mat.Step();
            source.CopyPixels(Int32Rect.Empty, mat.Data, stride * mat.Rows, stride);
            return mat;
        }

        public static BitmapSource ToBitmapSource(this Mat src)
        {
            if (src == null)
            {
                throw new ArgumentNullException(nameof(src));
            }
            PixelFormat format;
            if (src.Type() == MatType.CV_8UC1)
            {
                format = PixelFormats.Gray8;
            }
            else if (src.Type() == MatType.CV_8UC3)
            {
                format = PixelFormats.Bgr24;
            }
            else if (src.Type() == MatType.CV_8UC4)
            {
                format = PixelFormats.Bgra32;
            }
            else
            {
                throw new ArgumentException("Mat type " + src.Type() + " has no BitmapSource pixel format.", nameof(src));
            }
            using (var continuous = src.IsContinuous() ? null : src.Clone())
            {
                var mat = continuous ?? src;
                int stride = (int)mat.Step();
                var result = BitmapSource.Create(mat.Cols, mat.Rows, 96, 96, format, null, mat.Data, stride * mat.Rows, stride);
                result.Freeze();
                return result;
            }
        }

        public static BitmapSource ToBitmapSource(this System.Drawing.Bitmap src)
        {
            if (src == null)
            {
                throw new ArgumentNullException(nameof(src));
            }
            using (var mat = OpenCvSharp.Extensions.BitmapConverter.ToMat(src))
            {
                return ToBitmapSource(mat);
            }
        }
    }
}
