using System;
using System.Collections.Generic;
using EvlaZo.Common;
using EvlaZo.GameHotKey.SmartCastings;
using OpenCvSharp;
using Point = System.Drawing.Point;

namespace EvlaZo.GameHotKey.Tools
{
    /// <summary>
    /// What the smart keys and the macros look for on a frame of the phone's screen: an image
    /// (template match), a colour at a point, a colour at all of listed points, a colour in an
    /// area. Found places are given in frame pixels; Point.Empty means not found. No OCR engine
    /// is served here: StartTesseractOcr is a plain stand-in that reads no text.
    /// </summary>
    public class SmartKeyHandleTools
    {
        /// <summary>The short side of the frames the seeks compare on.</summary>
        public const int SEEK_SHORT_SIDE = 480;
        private int _generation;

        /// <summary>
        /// Where the target image best matches inside the area (the whole frame when the area is
        /// empty): the centre of the match, when its score reaches sim.
        /// </summary>
        public Point StartImageSeek(Mat src, Mat target, Rect roi, bool isGray, int handleMode, double sim,
            TemplateMatchModes method, bool isDebug, ref string info, string imageName = "")
        {
            double score = 0;
            Point pos = Seek(src, target, roi, isGray, method, sim, null, ref score);
            info = (imageName ?? string.Empty) + " sim=" + score.ToString("0.000");
            return pos;
        }

        /// <summary>The same seek on the frame's pixels inside an HSV colour range only.</summary>
        public Point StartImageSeek(Mat src, Mat target, Rect roi, bool isGray, int handleMode, double sim,
            TemplateMatchModes method, bool isDebug, Scalar lowerHSV, Scalar upperHSV)
        {
            double score = 0;
            return Seek(src, target, roi, isGray, method, sim, new[] { lowerHSV, upperHSV }, ref score);
        }

        private Point Seek(Mat src, Mat target, Rect roi, bool isGray, TemplateMatchModes method, double sim, Scalar[] hsvRange, ref double score)
        {
            if (src == null || target == null || src.Empty() || target.Empty())
            {
                return Point.Empty;
            }
            Rect area = OpenCvTools.IsEmptyRect(roi) ? new Rect(0, 0, src.Width, src.Height)
                : roi.Intersect(new Rect(0, 0, src.Width, src.Height));
            if (area.Width < target.Width || area.Height < target.Height)
            {
                return Point.Empty;
            }
            using (Mat part = new Mat(src, area))
            using (Mat a = Prepare(part, isGray, hsvRange))
            using (Mat b = Prepare(target, isGray, hsvRange))
            using (Mat result = new Mat())
            {
                Cv2.MatchTemplate(a, b, result, method);
                Cv2.MinMaxLoc(result, out double minVal, out double maxVal, out OpenCvSharp.Point minLoc, out OpenCvSharp.Point maxLoc);
                bool lowerIsBetter = method == TemplateMatchModes.SqDiff || method == TemplateMatchModes.SqDiffNormed;
                score = lowerIsBetter ? 1 - minVal : maxVal;
                OpenCvSharp.Point loc = lowerIsBetter ? minLoc : maxLoc;
                if (score < sim)
                {
                    return Point.Empty;
                }
                return new Point(area.X + loc.X + target.Width / 2, area.Y + loc.Y + target.Height / 2);
            }
        }

        private static Mat Prepare(Mat m, bool isGray, Scalar[] hsvRange)
        {
            Mat bgr = m.Channels() == 4 ? m.CvtColor(ColorConversionCodes.BGRA2BGR) : m.Clone();
            if (hsvRange != null)
            {
                using (Mat hsv = bgr.CvtColor(ColorConversionCodes.BGR2HSV))
                {
                    Mat mask = new Mat();
                    Cv2.InRange(hsv, hsvRange[0], hsvRange[1], mask);
                    bgr.Dispose();
                    return mask;
                }
            }
            if (isGray && bgr.Channels() == 3)
            {
                Mat gray = bgr.CvtColor(ColorConversionCodes.BGR2GRAY);
                bgr.Dispose();
                return gray;
            }
            return bgr;
        }

        /// <summary>
        /// A frame of the phone's screen at the seeks' scale: a 480 short side, the aspect kept.
        /// The macros' images are cut from a capture with a 720 short side and shrunk by 480/720,
        /// and the colour points are laid on a 480 short side. The frame given is disposed when a
        /// new one is made.
        /// </summary>
        public static Mat ToSeekScale(Mat frame)
        {
            int shortSide = Math.Min(frame.Width, frame.Height);
            if (shortSide <= 0 || shortSide == SEEK_SHORT_SIDE)
            {
                return frame;
            }
            Mat scaled = frame.Resize(new Size(frame.Width * SEEK_SHORT_SIDE / shortSide, frame.Height * SEEK_SHORT_SIDE / shortSide), 0, 0, InterpolationFlags.Area);
            frame.Dispose();
            return scaled;
        }

        /// <summary>The colour of the frame at a point, or null outside it.</summary>
        public ColorARGB GetPointARGB(Mat src, int x, int y)
        {
            if (src == null || src.Empty() || x < 0 || y < 0 || x >= src.Width || y >= src.Height)
            {
                return null;
            }
            if (src.Channels() == 4)
            {
                Vec4b c = src.At<Vec4b>(y, x);
                return new ColorARGB { A = c.Item3, R = c.Item2, G = c.Item1, B = c.Item0 };
            }
            if (src.Channels() == 1)
            {
                byte g = src.At<byte>(y, x);
                return new ColorARGB { A = 255, R = g, G = g, B = g };
            }
            Vec3b v = src.At<Vec3b>(y, x);
            return new ColorARGB { A = 255, R = v.Item2, G = v.Item1, B = v.Item0 };
        }

        private static bool Near(ColorARGB a, ColorARGB b, int offset)
        {
            return a != null && b != null && Math.Abs(a.R - b.R) <= offset && Math.Abs(a.G - b.G) <= offset && Math.Abs(a.B - b.B) <= offset;
        }

        /// <summary>
        /// The list's first point when the frame has the colour at every listed point (frame
        /// pixels); Point.Empty when one of them differs.
        /// </summary>
        public Point StartMultiplePointsFindColor(Mat src, ColorARGB color, List<Point> points, int offset)
        {
            if (src == null || src.Empty() || color == null || points == null || points.Count == 0)
            {
                return Point.Empty;
            }
            foreach (Point p in points)
            {
                if (!Near(GetPointARGB(src, p.X, p.Y), color, offset))
                {
                    return Point.Empty;
                }
            }
            return points[0];
        }

        /// <summary>The first point inside the area with the colour, within the offset.</summary>
        public Point StartFindColorWithRectRange(Mat src, Rect rect, ColorARGB color, int offset)
        {
            if (src == null || src.Empty() || color == null)
            {
                return Point.Empty;
            }
            int generation = _generation;
            Rect area = OpenCvTools.IsEmptyRect(rect) ? new Rect(0, 0, src.Width, src.Height) : rect.Intersect(new Rect(0, 0, src.Width, src.Height));
            for (int y = area.Top; y < area.Bottom && generation == _generation; y++)
            {
                for (int x = area.Left; x < area.Right; x++)
                {
                    if (Near(GetPointARGB(src, x, y), color, offset))
                    {
                        return new Point(x, y);
                    }
                }
            }
            return Point.Empty;
        }

        /// <summary>
        /// Text in an area of the frame. No OCR engine ships with the program, so no text is read.
        /// </summary>
        public string StartTesseractOcr(Mat src, Rect rect, double zoomSize, bool isEnhanced)
        {
            Log.SystemWarning(string.Empty, GetType().Name, "", "No OCR engine is installed; the text area gives no text.");
            return string.Empty;
        }

        /// <summary>Stops the colour scans that are running; they give Point.Empty.</summary>
        public void ClearAndClose()
        {
            System.Threading.Interlocked.Increment(ref _generation);
        }
    }
}
