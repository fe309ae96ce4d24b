using System.Linq;
using EvlaZo.Yolo.Helpers;
using SkiaSharp;
using Xunit;

namespace EvlaZo.Tests.Macro
{
    /// <summary>
    /// The AI mode's detection steps around the model, on outputs made here: a 1280x720 frame
    /// letterboxed into 640x640, the two output layouts decoded, boxes mapped back and overlaps
    /// suppressed.
    /// </summary>
    public class YoloTests
    {
        [Fact]
        public void BoxFromAV5OutputMapsBackToTheFrame()
        {
            var box = YoloHelpers.Letterbox(1280, 720, 640, 640);
            Assert.Equal(0.5f, box.Scale);
            Assert.Equal(140f, box.PadY);
            // Two rows, 2 classes: the second row's objectness is under the threshold.
            float[] output = { 320, 320, 100, 50, 0.9f, 0.2f, 0.8f, 10, 10, 5, 5, 0.1f, 0.9f, 0.9f };
            var found = YoloHelpers.DecodeV5(output, 2, 7, 0.25f);
            var f = Assert.Single(found);
            Assert.Equal(1, f.Class);
            Assert.Equal(0.72f, f.Score, 3);
            SKRect r = YoloHelpers.ToSource(f.Cx, f.Cy, f.W, f.H, box.Scale, box.PadX, box.PadY, 1280, 720);
            Assert.Equal(new SKRect(540, 310, 740, 410), r);
        }

        [Fact]
        public void V8OutputIsReadColumnWise()
        {
            // 4 + 2 rows by 2 candidates; candidate 1 scores best in class 0.
            float[] output = { 10, 200, 10, 300, 4, 40, 4, 60, 0.1f, 0.7f, 0.2f, 0.1f };
            var f = Assert.Single(YoloHelpers.DecodeV8(output, 6, 2, 0.5f));
            Assert.Equal((200f, 300f, 40f, 60f, 0.7f, 0), (f.Cx, f.Cy, f.W, f.H, f.Score, f.Class));
        }

        [Fact]
        public void OverlapsOfOneClassAreSuppressedBestFirst()
        {
            var boxes = new[] { new SKRect(0, 0, 10, 10), new SKRect(1, 1, 11, 11), new SKRect(1, 1, 11, 11), new SKRect(50, 50, 60, 60) };
            var scores = new[] { 0.6f, 0.9f, 0.8f, 0.5f };
            var classes = new[] { 0, 0, 1, 0 };
            Assert.Equal(new[] { 1, 2, 3 }, YoloHelpers.NonMaxSuppression(boxes, scores, classes, 0.45f).ToArray());
        }
    }
}
