using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using EvlaZo.GameHotKey.Control;
using EvlaZo.GameHotKey.SmartCastings;
using EvlaZo.GameHotKey.Smartkeys;
using EvlaZo.GameHotKey.Tools;
using OpenCvSharp;
using Xunit;
using Point = System.Drawing.Point;

namespace EvlaZo.Tests.Macro
{
    /// <summary>
    /// The macros' image seek (findimage / findImageByRect) as GameControlMacro calls it: a BGRA
    /// frame of the phone's screen, a cut image, gray matching with the smart keys' method; the
    /// place comes back as the centre of the match in frame pixels, on the phone's frame brought
    /// to the seeks' 480 short side. Then the colour seek of findcolor(color, "x:y+x:y"): each
    /// listed point and the two pixels 2 and 3 to its left.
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
        public void ButtonCutAt720IsFoundOnTheFrameAtTheSeeksScale()
        {
            // A 2400x1080 phone frame; the key editor cuts the button from a capture with a 720
            // short side, and the macro loads it shrunk by 480/720 (handleCNPathDecryptImage).
            string file = Path.Combine(Path.GetTempPath(), "seek" + Guid.NewGuid().ToString("N") + ".png");
            using (var frame = new Mat(1080, 2400, MatType.CV_8UC3))
            {
                Cv2.SetTheRNG(3);
                Cv2.Randu(frame, Scalar.All(0), Scalar.All(256));
                Cv2.GaussianBlur(frame, frame, new Size(0, 0), 6);
                Cv2.Circle(frame, new OpenCvSharp.Point(1800, 700), 90, new Scalar(20, 180, 240), -1);
                Cv2.Rectangle(frame, new Rect(1760, 660, 80, 30), new Scalar(250, 250, 250), -1);
                using (Mat capture = frame.Resize(new Size(1600, 720)))
                using (Mat cut = new Mat(capture, new Rect(1140, 407, 120, 120)))
                {
                    Cv2.ImWrite(file, cut);
                }
                var macro = (GameControlMacro)FormatterServices.GetUninitializedObject(typeof(GameControlMacro));
                using (Mat target = macro.handleCNPathDecryptImage(file))
                using (Mat seekFrame = SmartKeyHandleTools.ToSeekScale(frame.Clone()))
                {
                    File.Delete(file);
                    Assert.Equal(new Size(1066, 480), seekFrame.Size());
                    string info = null;
                    Point pos = new SmartKeyHandleTools().StartImageSeek(seekFrame, target, default(Rect), true, 8, 0.8, Method, false, ref info);
                    // The button's centre (1800, 700) on the phone is (800, 311) on the 1066x480 frame.
                    Assert.InRange(pos.X, 798, 802);
                    Assert.InRange(pos.Y, 309, 313);
                }
            }
        }

        [Fact]
        public void SquaredDifferenceSeekTakesTheLowestScoreAsTheBest()
        {
            // Lower is better for SqDiffNormed: the exact cut scores 0, noise about 0.5.
            var pictures = (SmartMatchPictures)FormatterServices.GetUninitializedObject(typeof(SmartMatchPictures));
            using (Mat frame = Frame().CvtColor(ColorConversionCodes.BGRA2BGR))
            using (Mat target = new Mat(frame, new Rect(130, 70, 20, 16)).Clone())
            using (Mat other = new Mat(16, 20, MatType.CV_8UC3))
            {
                Assert.Equal(new Point(130, 70), pictures.StartImageSeek(frame, target, false, 0.9, TemplateMatchModes.SqDiffNormed, false, 0, default(Rect)));
                Cv2.Randu(other, Scalar.All(0), Scalar.All(256));
                Assert.Equal(Point.Empty, pictures.StartImageSeek(frame, other, false, 0.9, TemplateMatchModes.SqDiffNormed, false, 0, default(Rect)));
                // The seeks leave the caller's frame as it was, so the cut is found again.
                Assert.Equal(new Point(130, 70), pictures.StartImageSeek(frame, target, false, 0.9, TemplateMatchModes.SqDiffNormed, false, 0, default(Rect)));
            }
        }

        [Fact]
        public void EmptyingARectPointOrSizeClearsTheCallersOwn()
        {
            var rect = new Rect(100, 50, 80, 60);
            var point = new OpenCvSharp.Point(3, 4);
            var size = new Size(5, 6);
            OpenCvTools.EmptyRect(ref rect);
            OpenCvTools.EmptyPoint(ref point);
            OpenCvTools.EmptySize(ref size);
            Assert.True(OpenCvTools.IsEmptyRect(rect) && OpenCvTools.IsEmptyPoint(point) && OpenCvTools.IsEmptySize(size));
        }

        [Fact]
        public void ColourAtEveryListedPointIsFoundAtTheFirst()
        {
            var points = new List<Point> { new Point(50, 40), new Point(48, 40), new Point(47, 40), new Point(90, 70), new Point(88, 70), new Point(87, 70) };
            var colour = new ColorARGB { A = 255, R = 200, G = 60, B = 30 };
            using (var frame = new Mat(120, 200, MatType.CV_8UC3, Scalar.All(0)))
            {
                var tools = new SmartKeyHandleTools();
                // The same points elsewhere on the frame are no hit: the listed points are checked.
                foreach (Point p in points)
                {
                    frame.Set(p.Y + 20, p.X + 30, new Vec3b(30, 60, 200));
                }
                Assert.Equal(Point.Empty, tools.StartMultiplePointsFindColor(frame, colour, points, 30));
                foreach (Point p in points)
                {
                    frame.Set(p.Y, p.X, new Vec3b(30, 60, 200));
                }
                // A point off by less than the offset (30) still matches.
                frame.Set(70, 87, new Vec3b(30, 60, 225));
                Assert.Equal(new Point(50, 40), tools.StartMultiplePointsFindColor(frame, colour, points, 30));
                frame.Set(70, 88, new Vec3b(30, 60, 240));
                Assert.Equal(Point.Empty, tools.StartMultiplePointsFindColor(frame, colour, points, 30));
            }
        }
    }
}
