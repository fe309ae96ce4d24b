using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Windows.Media.Imaging;

namespace EvlaZo.Common
{
    public class ImageHelper
    {
        /// <summary>
        /// A frozen WPF image of the bitmap (through PNG, so transparency stays).
        /// </summary>
        public static BitmapImage BitmapToBitmapImage(Bitmap bitmap)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return ToBitmapImage(stream.ToArray());
            }
        }

        /// <summary>
        /// A frozen WPF image of encoded image bytes (PNG, JPEG, BMP...); null when they do not
        /// decode.
        /// </summary>
        public static BitmapImage ToBitmapImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }
            try
            {
                BitmapImage image = new BitmapImage();
                using (MemoryStream stream = new MemoryStream(data))
                {
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = stream;
                    image.EndInit();
                }
                image.Freeze();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Opens the image file in the system's picture viewer.
        /// </summary>
        public static void ViewOrignalImage(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            try
            {
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(ImageHelper).Name, "ViewOrignalImage", e.Message);
            }
        }

        /// <summary>
        /// Downloads the image at url into path (its folder is created); false when it fails.
        /// </summary>
        public static bool SavePhotoFromUrl(string path, string url)
        {
            try
            {
                string folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(url, path);
                }
                return true;
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(ImageHelper).Name, "SavePhotoFromUrl", url + " " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes the image scaled to width pixels (the height in proportion when keepRatio, else
        /// unchanged) in the format of the destination's extension; an image already narrower is
        /// copied as it is. False when the image cannot be read or written.
        /// </summary>
        public static bool CompressImageWidthTo(string srcPath, string destPath, int width, bool keepRatio)
        {
            try
            {
                using (Image source = Image.FromFile(srcPath))
                {
                    ImageFormat format = FormatOf(destPath, source.RawFormat);
                    if (source.Width <= width)
                    {
                        source.Save(destPath, format);
                        return true;
                    }
                    int height = keepRatio ? Math.Max(1, (int)Math.Round(source.Height * (double)width / source.Width)) : source.Height;
                    using (Bitmap target = new Bitmap(width, height))
                    using (Graphics g = Graphics.FromImage(target))
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.SmoothingMode = SmoothingMode.HighQuality;
                        g.DrawImage(source, 0, 0, width, height);
                        target.Save(destPath, format);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(ImageHelper).Name, "CompressImageWidthTo", srcPath + " " + e.Message);
                return false;
            }
        }

        private static ImageFormat FormatOf(string path, ImageFormat fallback)
        {
            switch ((Path.GetExtension(path) ?? "").ToLowerInvariant())
            {
                case ".png": return ImageFormat.Png;
                case ".jpg":
                case ".jpeg": return ImageFormat.Jpeg;
                case ".bmp": return ImageFormat.Bmp;
                case ".gif": return ImageFormat.Gif;
                default: return fallback;
            }
        }
    }
}
