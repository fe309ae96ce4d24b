using System.Collections.Generic;
using System.Drawing.Imaging;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.SmartCastings;
using EvlaZo.GameHotKey.Tools;
using OpenCvSharp;
using Xunit;
using Point = System.Drawing.Point;

namespace EvlaZo.Tests.Macro
{
    /// <summary>
    /// The macros' image seek (findimage / findImageByRect) as GameControlMacro calls it: a BGRA
    /// frame of the phone's screen, a cut image, gray matching with the smart keys' method; the
    /// place comes back as the centre of the match in frame pixels. Then the colour seek of
    /// findcolor(color, "x:y+x:y"): each listed point and the two pixels 2 and 3 to its left.
    /// </summary>
    public class ImageSeekTests
    {
        private const TemplateMatchModes Method = TemplateMatchModes.CCoeffNormed;

        private static Mat Frame()
        {
            var frame = new Mat(120, 200, MatType.CV_8UC4);
            Cv2.SetTheRNG(7);
            Cv2.Randu(frame, Scalar.All(0), Scalar.All(256));
            return frame;
        }

        private static Mat Cut(Mat frame, Rect r)
        {
            using (var part = new Mat(frame, r))
            {
                return part.CvtColor(ColorConversionCodes.BGRA2BGR);
            }
        }

        [Fact]
        public void ImageCutFromTheFrameIsFoundAtItsCentre()
        {
            using (Mat frame = Frame())
            using (Mat target = Cut(frame, new Rect(130, 70, 20, 16)))
            {
                string info = null;
                Point pos = new SmartKeyHandleTools().StartImageSeek(frame, target, default(Rect), true, 8, 0.9, Method, false, ref info, "btn");
                Assert.Equal(new Point(140, 78), pos);
                Assert.Equal("btn sim=1.000", info);
            }
        }

        [Fact]
        public void AreaBoundsTheSeekAndScoreUnderSimIsNotFound()
        {
            var tools = new SmartKeyHandleTools();
            string info = null;
            using (Mat frame = Frame())
            using (Mat target = Cut(frame, new Rect(130, 70, 20, 16)))
            using (Mat other = new Mat(16, 20, MatType.CV_8UC3))
            {
                // Inside an area the place is still given in frame pixels.
                Assert.Equal(new Point(140, 78), tools.StartImageSeek(frame, target, new Rect(100, 50, 80, 60), true, 8, 0.9, Method, false, ref info));
                // An area that leaves the image out does not find it.
                Assert.Equal(Point.Empty, tools.StartImageSeek(frame, target, new Rect(0, 0, 120, 120), true, 8, 0.9, Method, false, ref info));
                // Noise that is not in the frame scores under the similarity asked for.
                Cv2.Randu(other, Scalar.All(0), Scalar.All(256));
                Assert.Equal(Point.Empty, tools.StartImageSeek(frame, other, default(Rect), true, 8, 0.9, Method, false, ref info));
            }
        }
    
        [Fact]
        public void CutImageBecomesAMatRowByRowInBgrOrder()
        {
            // The macro's cut image reaches the seek through GameControlMacro.ToMat: 101 pixels of
            // 24 bpp fill 303 bytes of a 304-byte GDI+ row, so a flat copy would shift row 1.
            var rgb = new System.Drawing.Bitmap(101, 2, PixelFormat.Format24bppRgb);
            rgb.SetPixel(100, 1, System.Drawing.Color.FromArgb(10, 20, 30));
            using (Mat mat = GameControlMacro.ToMat(rgb))
            {
                Assert.Equal(MatType.CV_8UC3, mat.Type());
                Assert.Equal(new Vec3b(30, 20, 10), mat.At<Vec3b>(1, 100));
            }
            // Another pixel format is redrawn as 32 bpp ARGB: four channels, opaque.
            using (var other = new System.Drawing.Bitmap(3, 2, PixelFormat.Format32bppRgb))
            {
                other.SetPixel(2, 1, System.Drawing.Color.FromArgb(40, 50, 60));
                using (Mat mat = GameControlMacro.ToMat(other))
                {
                    Assert.Equal(MatType.CV_8UC4, mat.Type());
                    Assert.Equal(new Vec4b(60, 50, 40, 255), mat.At<Vec4b>(1, 2));
                }
            }
        }

        [Fact]
        public void ColourAtEveryListedPointIsFoundAtTheFirst()
        {
            var points = new List<Point> { new Point(50, 40), new Point(48, 40), new Point(47, 40), new Point(90, 70), new Point(88, 70), new Point(87, 70) };
            var colour = new ColorARGB { A = 255, R = 200, G = 60, B = 30 };
            using (var frame = new Mat(120, 200, MatType.CV_8UC3, Scalar.All(0)))
            {
                foreach (Point p in points)
                {
                    frame.Set(p.Y, p.X, new Vec3b(30, 60, 200));
                }
                // A point off by less than the offset (30) still matches.
                frame.Set(70, 87, new Vec3b(30, 60, 225));
                var tools = new SmartKeyHandleTools();
                Assert.Equal(new Point(50, 40), tools.StartMultiplePointsFindColor(frame, colour, points, 30));
                frame.Set(70, 88, new Vec3b(30, 60, 240));
                Assert.Equal(Point.Empty, tools.StartMultiplePointsFindColor(frame, colour, points, 30));
            }
        }
    }
}
