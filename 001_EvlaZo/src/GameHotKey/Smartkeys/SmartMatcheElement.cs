/*
 * Holds one find-image entry: the image with its similarity and touch offset, and optionally a
 * screenshot area and an HSV target with its own similarity and offset. The long constructor
 * chains to the short one, which builds the two HSV bounds as Scalars from the low and high H, S
 * and V values. The long constructor then fills the area and target fields.
 */
using OpenCvSharp;

namespace EvlaZo.GameHotKey.Smartkeys
{
    /// <summary>
    /// 找图匹配元素: an image to find with its similarity and touch offset, the screen shot area
    /// around it, and the HSV range and offset of the target looked for in that area.
    /// </summary>
    public class SmartMatcheElement
    {
        private float _sim;

        public Mat ScrMat { get; private set; }

        public int OffsetX { get; private set; }

        public int OffsetY { get; private set; }

        public int ScreenshotOffsetX { get; private set; }

        public int ScreenshotOffsetY { get; private set; }

        public int ScreenshotWidth { get; private set; }

        public int ScreenshotHeight { get; private set; }

        /// <summary>
        /// Lower and upper bounds, in H, S, V order, as the long constructor builds them.
        /// </summary>
        public Scalar LowerHSV { get; private set; }

        public Scalar UpperHSV { get; private set; }

        public float TarSim { get; private set; }

        public int TarOffsetX { get; private set; }

        public int TarOffsetY { get; private set; }

        public SmartMatcheElement(Mat scrMat, float sim, int offsetX, int offsetY, int screenshotOffsetX, int screenshotOffsetY,
            int screenshotWidth, int screenshotHeight, int lowH, int lowS, int lowV, int upH, int upS, int upV,
            float tarSim, int tarOffsetX, int tarOffsetY)
            : this(scrMat, sim, offsetX, offsetY, new Scalar(lowH, lowS, lowV), new Scalar(upH, upS, upV))
        {
            ScreenshotOffsetX = screenshotOffsetX;
            ScreenshotOffsetY = screenshotOffsetY;
            ScreenshotWidth = screenshotWidth;
            ScreenshotHeight = screenshotHeight;
            TarSim = tarSim;
            TarOffsetX = tarOffsetX;
            TarOffsetY = tarOffsetY;
        }

        /// <summary>
        /// Used on its own, this leaves the screenshot area and all target fields at zero.
        /// </summary>
        public SmartMatcheElement(Mat scrMat, float sim, int offsetX, int offsetY, Scalar lowerHSV, Scalar upperHSV)
        {
            ScrMat = scrMat;
            _sim = sim;
            OffsetX = offsetX;
            OffsetY = offsetY;
            LowerHSV = lowerHSV;
            UpperHSV = upperHSV;
        }

        /// <summary>
        /// The similarity can be read only through this method; no property exposes it.
        /// </summary>
        public float getSim()
        {
            return _sim;
        }
    }
}
