/*
 * Finds a template image inside a larger image with OpenCV template matching, and turns raw device
 * screen bytes into a Mat of a normalized size for that search. StartImageSeek can run the frame
 * and the template through one of nine paired preprocessing pipelines. It then matches them and
 * reports the best window, shifted back by any search rectangle. The Big* and Sma* helpers write
 * into two sets of lazily created scratch Mats held in fields, so each result is overwritten by
 * the next call and must be used before then. Capture state is rebuilt lazily: RefreshImageSize
 * stores a size and raises a flag, and the next ScreenIntToMat call reallocates the byte buffer,
 * bitmap and resize target before copying a frame.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using OpenCvSharp.XFeatures2D;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using Point = System.Drawing.Point;
using Size = OpenCvSharp.Size;
using DeviceInfo = EvlaZo.DeviceManagerLogic.DeviceManager.DeviceInfo;

namespace EvlaZo.GameHotKey.Smartkeys
{
    /// <summary>
    /// Holds its scratch Mats, structuring elements and capture buffers as instance state, so
    /// concurrent calls on one instance would write into the same buffers.
    /// </summary>
    public class SmartMatchPictures
    {
        //复用大图
        private Mat bigMatTemp;
        //复用小图
        private Mat targetMatMatTemp;
        //结果保存
        private OutputArray result_out;
        //掩码复用
        private Mat maskMatTemp;
        /// <summary>
        /// Last match location; StartImageSeek writes X and Y here and returns it through
        /// getCenterPoint, so it keeps its previous value when a search returns early on null
        /// input.
        /// </summary>
        private Point centerPoint = Point.Empty;
        /// <summary>
        /// Anchor (-1,-1) tells Erode and Dilate to place the anchor at the kernel centre.
        /// </summary>
        private OpenCvSharp.Point coPoint = new OpenCvSharp.Point(-1, -1);
        /// <summary>
        /// Box size used by the blur pipelines; each output pixel is the mean of a 2x2 block.
        /// </summary>
        private Size coSize = new Size(2, 2);

        /// <summary>
        /// Frame-side scratch outputs; in every Big* pipeline A receives the gray conversion and
        /// later letters hold later stages, reused across calls through the getTempBigMat* getters.
        /// </summary>
        private Mat tempBigMatA = null;
        private Mat tempBigMatB = null;
        private Mat tempBigMatC = null;
        private Mat tempBigMatD = null;
        private Mat tempBigMatE = null;
        private Mat tempBigMatF = null;

        /// <summary>
        /// Template-side counterparts, kept apart so the frame and template results of one mode
        /// exist side by side when matching starts.
        /// </summary>
        private Mat tempSmaMatA = null;
        private Mat tempSmaMatB = null;
        private Mat tempSmaMatC = null;
        private Mat tempSmaMatD = null;
        private Mat tempSmaMatE = null;
        private Mat tempSmaMatF = null;

        /// <summary>
        /// 3x3 ellipse (A, for the high-pass pipelines) and 3x3 rectangle (B, for erosion and
        /// dilation), each created once on first use.
        /// </summary>
        private Mat elementA = null;
        private Mat elementB = null;

        /// <summary>
        /// Source of the connection logic that supplies the frame size and the raw frame bytes.
        /// </summary>
        private GameControlMode m_controlMode = null;
        /// <summary>
        /// Capture size; RefreshImageSize stores the raw size and switchToMobileLoc later replaces
        /// it with the normalized size.
        /// </summary>
        private int m_screen_w = 0;
        private int m_screen_h = 0;
        /// <summary>
        /// Size each frame is resized to in ScreenIntToMat; stays default until switchToMobileLoc
        /// sets it.
        /// </summary>
        private Size m_screenHandleSize = default(Size);
        /// <summary>
        /// Raw frame bytes, 4 per pixel, filled by GetScreenData.
        /// </summary>
        private byte[] m_screenPicByte = null;
        private Bitmap m_screenBitmap = null;
        private BitmapData m_screenBitmapData = null;
        private Rectangle m_screenRect = Rectangle.Empty;
        /// <summary>
        /// Resize target returned by ScreenIntToMat; owned here and overwritten by every capture.
        /// </summary>
        private Mat m_ReSize = null;
        /// <summary>
        /// True means the capture buffers must be rebuilt before the next frame; it starts true so
        /// the first capture builds them.
        /// </summary>
        private bool m_screenPauseFlag = true;

        /// <summary>
        /// Seeds the capture size from the connection when there is one; without it the size stays
        /// 0, the first capture logs an error, and ScreenIntToMat returns null until
        /// RefreshImageSize is called.
        /// </summary>
        public SmartMatchPictures(GameControlMode controlMode)
        {
            m_controlMode = controlMode;

            if (controlMode.getMainFrame().getConnectionLogic() != null)
            {
                RefreshImageSize(controlMode.getMainFrame().getConnectionLogic().getImageWidth, controlMode.getMainFrame().getConnectionLogic().getImageHeight);
            }

        }

        /// <summary>
        /// Point is a value type, so the caller gets a copy that later searches do not change.
        /// </summary>
        public Point getCenterPoint()
        {
            if (Point.Empty == centerPoint)
            {
                centerPoint = new Point();
            }
            return centerPoint;
        }

        public void setCenterPoint(Point centerPoint)
        {
            this.centerPoint = centerPoint;
        }

        /// <summary>
        /// Frees every scratch Mat, the result array, the mask, both structuring elements and then
        /// the capture buffers; the getters recreate Mats on demand. The rebuild flag is not raised
        /// here, so once a capture has built buffers, ScreenIntToMat returns null after this until
        /// RefreshImageSize runs.
        /// </summary>
        public void ReleaseAndClearMat()
        {
            if (bigMatTemp != null)
            {
                bigMatTemp.Release();
                bigMatTemp = null;
            }
            if (targetMatMatTemp != null)
            {
                targetMatMatTemp.Release();
                targetMatMatTemp = null;
            }
            if (result_out != null)
            {
                result_out.Dispose();
                result_out = null;
            }

            if (maskMatTemp != null)
            {
                maskMatTemp.Release();
                maskMatTemp = null;
            }
            if (tempBigMatA != null)
            {
                tempBigMatA.Release();
                tempBigMatA = null;
            }
            if (tempBigMatB != null)
            {
                tempBigMatB.Release();
                tempBigMatB = null;
            }
            if (tempBigMatC != null)
            {
                tempBigMatC.Release();
                tempBigMatC = null;
            }
            if (tempBigMatD != null)
            {
                tempBigMatD.Release();
                tempBigMatD = null;
            }
            if (tempBigMatE != null)
            {
                tempBigMatE.Release();
                tempBigMatE = null;
            }
            if (tempBigMatF != null)
            {
                tempBigMatF.Release();
                tempBigMatF = null;
            }
            if (tempSmaMatA != null)
            {
                tempSmaMatA.Release();
                tempSmaMatA = null;
            }
            if (tempSmaMatB != null)
            {
                tempSmaMatB.Release();
                tempSmaMatB = null;
            }
            if (tempSmaMatC != null)
            {
                tempSmaMatC.Release();
                tempSmaMatC = null;
            }
            if (tempSmaMatD != null)
            {
                tempSmaMatD.Release();
                tempSmaMatD = null;
            }
            if (tempSmaMatE != null)
            {
                tempSmaMatE.Release();
                tempSmaMatE = null;
            }
            if (tempSmaMatF != null)
            {
                tempSmaMatF.Release();
                tempSmaMatF = null;
            }
            if (elementA != null)
            {
                elementA.Release();
                elementA = null;
            }
            if (elementB != null)
            {
                elementB.Release();
                elementB = null;
            }
            ClearImageData();
        }


        // 1.根据大图生成均值加权灰度图
        // 2.根据小图生成均值加权灰度图
        private Mat BigMeanWeightMat(Mat bigMat)
        {
            // Gray value g becomes 0.5g + 0.5g + 0.5, that is g plus a half before rounding to 8
            // bits, so the output stays close to the plain gray image.
            Cv2.CvtColor(bigMat, getTempBigMatA(), ColorConversionCodes.BGR2GRAY);
            Cv2.AddWeighted(getTempBigMatA(), 0.5, getTempBigMatA(), 0.5, 0.5, getTempBigMatB());
            return getTempBigMatB();
        }
        private Mat SmaMeanWeightMat(Mat smaMat)
        {
            // Uses tempSmaMatA and B, so the frame's result in tempBigMatB is still intact when
            // matching starts.
            Cv2.CvtColor(smaMat, getTempSmaMatA(), ColorConversionCodes.BGR2GRAY);
            Cv2.AddWeighted(getTempSmaMatA(), 0.5, getTempSmaMatA(), 0.5, 0.5, getTempSmaMatB());
            return getTempSmaMatB();
        }


        // 1.根据大图生成灰度反相处理图
        // 2.根据小图生成灰度反相处理图
        private Mat BigInvertedMat(Mat bigMat)
        {
            // BitwiseNot maps gray g to 255 - g, e.g. 30 becomes 225, so dark content turns
            // bright.
            Cv2.CvtColor(bigMat, getTempBigMatA(), ColorConversionCodes.BGR2GRAY);
            Cv2.BitwiseNot(getTempBigMatA(), getTempBigMatB());
            return getTempBigMatB();
        }
        private Mat SmaInvertedMat(Mat smaMat)
        {
            Cv2.CvtColor(smaMat, getTempSmaMatA(), ColorConversionCodes.BGR2GRAY);
            Cv2.BitwiseNot(getTempSmaMatA(), getTempSmaMatB());
            return getTempSmaMatB();
        }

        // 1.根据大图生成高通滤波处理图
        // 2.根据小图生成高通滤波处理图
        private Mat BigHighRankingMat(Mat bigMat)
        {
            Cv2.CvtColor(bigMat, getTempBigMatA(), ColorConversionCodes.BGR2GRAY);
            // Dilating with the 3x3 ellipse takes each neighbourhood's maximum, thickening bright
            // strokes before the threshold.
            Cv2.MorphologyEx(getTempBigMatA(), getTempBigMatB(), MorphTypes.Dilate, getElementA());
            // Tozero keeps values above 150 and sets the rest to 0: a dilated 150 becomes 0 while
            // 151 stays 151.
            Cv2.Threshold(getTempBigMatB(), getTempBigMatC(), 150, 255, ThresholdTypes.Tozero);
            // Adding the image to itself gives 1.4c + 0.9 with saturation: 0 becomes 1 after
            // rounding, 151 becomes about 212, and anything from 182 up clips to 255.
            Cv2.AddWeighted(getTempBigMatC(), 0.5, getTempBigMatC(), 0.9, 0.9, getTempBigMatD());
            return getTempBigMatD();
        }

        private Mat SmaHighRankingMat(Mat smaMat)
        {
            // Same chain as BigHighRankingMat on the template, sharing elementA so both images use
            // one kernel.
            Cv2.CvtColor(smaMat, getTempSmaMatA(), ColorConversionCodes.BGR2GRAY);
            Cv2.MorphologyEx(getTempSmaMatA(), getTempSmaMatB(), MorphTypes.Dilate, getElementA());
            Cv2.Threshold(getTempSmaMatB(), getTempSmaMatC(), 150, 255, ThresholdTypes.Tozero);
            Cv2.AddWeighted(getTempSmaMatC(), 0.5, getTempSmaMatC(), 0.9, 0.9, getTempSmaMatD());
            return getTempSmaMatD();
        }



        // 1.根据大图生成平滑处理图
        // 2.根据小图生成平滑处理图
        private Mat BigBlurMat(Mat bigMat)
        {
            Cv2.CvtColor(bigMat, getTempBigMatA(), ColorConversionCodes.BGR2GRAY);
            // Both blur pipelines use the same coSize box and border mode, so the frame and the
            // template are smoothed alike.
            Cv2.Blur(getTempBigMatA(), getTempBigMatB(), coSize, null, BorderTypes.Default);
            return getTempBigMatB();
        }
        private Mat SmaBlurMat(Mat smaMat)
        {
            Cv2.CvtColor(smaMat, getTempSmaMatA(), ColorConversionCodes.BGR2GRAY);
            Cv2.Blur(getTempSmaMatA(), getTempSmaMatB(), coSize, null, BorderTypes.Default);
            return getTempSmaMatB();
        }


        // 1.根据大图生成腐蚀处理图
        // 2.根据小图生成腐蚀处理图
        private Mat BigCorrosionMat(Mat bigMat)
        {
            Cv2.CvtColor(bigMat, getTempBigMatA(), ColorConversionCodes.BGR2GRAY);
            // Erosion with the 3x3 rectangle takes the minimum of each 3x3 neighbourhood, thinning
            // bright areas and widening dark ones.
            Cv2.Erode(getTempBigMatA(), getTempBigMatB(), getElementB(), coPoint);
            return getTempBigMatB();
        }
        private Mat SmaCorrosionMat(Mat smaMat)
        {
            Cv2.CvtColor(smaMat, getTempSmaMatA(), ColorConversionCodes.BGR2GRAY);
            Cv2.Erode(getTempSmaMatA(), getTempSmaMatB(), getElementB(), coPoint);
            return getTempSmaMatB();
        }

        // 1.根据大图生成膨胀处理图
        // 2.根据小图生成膨胀处理图
        private Mat BigExpansionMat(Mat bigMat)
        {
            Cv2.CvtColor(bigMat, getTempBigMatA(), ColorConversionCodes.BGR2GRAY);
            // Dilation takes the 3x3 maximum instead, widening bright areas.
            Cv2.Dilate(getTempBigMatA(), getTempBigMatB(), getElementB(), coPoint);
            return getTempBigMatB();
        }
        private Mat SmaExpansionMat(Mat smaMat)
        {
            Cv2.CvtColor(smaMat, getTempSmaMatA(), ColorConversionCodes.BGR2GRAY);
            Cv2.Dilate(getTempSmaMatA(), getTempSmaMatB(), getElementB(), coPoint);
            return getTempSmaMatB();
        }

        // 1.根据大图生成梯度处理图
        // 2.根据小图生成梯度处理图
        private Mat BigGradientMat(Mat bigMat)
        {
            Cv2.CvtColor(bigMat, getTempBigMatA(), ColorConversionCodes.BGR2GRAY);
            // Horizontal and vertical Sobel derivatives go to 32-bit float so negative slopes are
            // kept until the absolute value is taken.
            Cv2.Sobel(getTempBigMatA(), getTempBigMatB(), MatType.CV_32F, 1, 0);
            Cv2.Sobel(getTempBigMatA(), getTempBigMatC(), MatType.CV_32F, 0, 1);
            // ConvertScaleAbs takes absolute values and saturates them into 8 bits.
            Cv2.ConvertScaleAbs(getTempBigMatB(), getTempBigMatD());
            Cv2.ConvertScaleAbs(getTempBigMatC(), getTempBigMatE());
            // Mixes both directions and lifts by 10: |dx| 100 and |dy| 40 give 50 + 20 + 10 = 80,
            // and flat areas become 10 rather than 0.
            Cv2.AddWeighted(getTempBigMatD(), 0.5, getTempBigMatE(), 0.5, 10, getTempBigMatF());
            return getTempBigMatF();
        }
        private Mat SmaGradientMat(Mat smaMat)
        {
            Cv2.CvtColor(smaMat, getTempSmaMatA(), ColorConversionCodes.BGR2GRAY);
            // The template runs through the same derivative chain in its own scratch Mats B to F.
            Cv2.Sobel(getTempSmaMatA(), getTempSmaMatB(), MatType.CV_32F, 1, 0);
            Cv2.Sobel(getTempSmaMatA(), getTempSmaMatC(), MatType.CV_32F, 0, 1);
            Cv2.ConvertScaleAbs(getTempSmaMatB(), getTempSmaMatD());
            Cv2.ConvertScaleAbs(getTempSmaMatC(), getTempSmaMatE());
            Cv2.AddWeighted(getTempSmaMatD(), 0.5, getTempSmaMatE(), 0.5, 10, getTempSmaMatF());
            return getTempSmaMatF();
        }

        // 1.根据大图生成固定阈值二值化图
        // 2.根据小图生成固定阈值二值化图
        private Mat BigBinarizationAllMat(Mat bigMat)
        {
            Cv2.CvtColor(bigMat, getTempBigMatA(), ColorConversionCodes.BGR2GRAY);
            // Tozero at 140 zeroes every gray value up to 140 and keeps brighter ones unchanged,
            // so 140 becomes 0 and 141 stays 141.
            Cv2.Threshold(getTempBigMatA(), getTempBigMatB(), 140, 255, ThresholdTypes.Tozero);
            return getTempBigMatB();
        }
        private Mat SmaBinarizationAllMat(Mat smaMat)
        {
            Cv2.CvtColor(smaMat, getTempSmaMatA(), ColorConversionCodes.BGR2GRAY);
            Cv2.Threshold(getTempSmaMatA(), getTempSmaMatB(), 140, 255, ThresholdTypes.Tozero);
            return getTempSmaMatB();
        }

        // 1.根据大图生成自适应阈值二值化图
        // 2.根据小图生成自适应阈值二值化图
        private Mat BigBinarizationAreaMat(Mat bigMat)
        {
            Cv2.CvtColor(bigMat, getTempBigMatA(), ColorConversionCodes.BGR2GRAY);
            // Each pixel is compared with the mean of its 3x3 neighbourhood minus 3; BinaryInv
            // sets it to 0 when brighter than that and to 255 otherwise, e.g. a mean of 100 gives
            // a cut of 97, so 98 becomes 0 and 97 becomes 255.
            Cv2.AdaptiveThreshold(getTempBigMatA(), getTempBigMatB(), 255, AdaptiveThresholdTypes.MeanC, ThresholdTypes.BinaryInv, 3, 3);
            return getTempBigMatB();
        }

        private Mat SmaBinarizationAreaMat(Mat smaMat)
        {
            Cv2.CvtColor(smaMat, getTempSmaMatA(), ColorConversionCodes.BGR2GRAY);
            Cv2.AdaptiveThreshold(getTempSmaMatA(), getTempSmaMatB(), 255, AdaptiveThresholdTypes.MeanC, ThresholdTypes.BinaryInv, 3, 3);
            return getTempSmaMatB();
        }

        /// <summary>
        /// Returns the top-left corner of the best match window, in full-frame coordinates, or
        /// Point.Empty on null or empty input, on an exception, or when the score (maxValue, or
        /// 1 - minValue for the squared-difference methods) does not exceed sim. When isHandle is
        /// set, the frame and the template go through the same preprocessing mode so that like is
        /// compared with like.
        /// </summary>
        public Point StartImageSeek(Mat bigMat, Mat targetMat, bool isHandle, double sim, TemplateMatchModes matchMethod, bool useMask, int handleVal, Rect rect)
        {
            try
            {
                // Returns before any scratch state is touched, so centerPoint keeps its last
                // value.
                if (bigMat == null || targetMat == null)
                {
                    if (bigMat == null)
                    {
                        Log.SystemErr("findImageAllScreen - bigMat is null");
                    }
                    else
                    {
                        Log.SystemErr("findImageAllScreen - targetMat is null");
                    }
                    return Point.Empty;
                }
                //根据范围来搜索
                if (rect != default(Rect))
                {
                    // SubMat gives a view of bigMat limited to rect, so match positions below are
                    // relative to rect and are shifted back later; default(Rect) searches the
                    // whole image.
                    bigMat = bigMat.SubMat(rect);
                }
                //二值化和灰度处理
                if (isHandle)
                {
                    // Every case processes both sides with the same mode. A value outside 0 to 8
                    // matches no case and leaves both fields as the previous call set them; if
                    // they are still null, the emptiness check throws and the catch returns
                    // Point.Empty.
                    switch (handleVal)
                    {
                        //根据大图生成自适应阈值二值化图
                        case 0:
                            bigMatTemp = BigBinarizationAreaMat(bigMat);
                            targetMatMatTemp = SmaBinarizationAreaMat(targetMat);
                            break;
                        //根据大图生成固定阈值二值化图
                        case 1:
                            bigMatTemp = BigBinarizationAllMat(bigMat);
                            targetMatMatTemp = SmaBinarizationAllMat(targetMat);
                            break;
                        //根据大图生成梯度处理图
                        case 2:
                            bigMatTemp = BigGradientMat(bigMat);
                            targetMatMatTemp = SmaGradientMat(targetMat);
                            break;
                        //根据大图生成高通滤波处理图
                        case 3:
                            bigMatTemp = BigHighRankingMat(bigMat);
                            targetMatMatTemp = SmaHighRankingMat(targetMat);
                            break;

                        //根据大图生成腐蚀处理图
                        case 4:
                            bigMatTemp = BigCorrosionMat(bigMat);
                            targetMatMatTemp = SmaCorrosionMat(targetMat);
                            break;
                        //根据大图生成平滑处理图
                        case 5:
                            bigMatTemp = BigBlurMat(bigMat);
                            targetMatMatTemp = SmaBlurMat(targetMat);
                            break;
                        //根据大图生成膨胀处理图
                        case 6:
                            bigMatTemp = BigExpansionMat(bigMat);
                            targetMatMatTemp = SmaExpansionMat(targetMat);
                            break;
                        //根据大图生成灰度反相处理图
                        case 7:
                            bigMatTemp = BigInvertedMat(bigMat);
                            targetMatMatTemp = SmaInvertedMat(targetMat);
                            break;
                        //根据大图生成均值加权灰度图
                        case 8:
                            bigMatTemp = BigMeanWeightMat(bigMat);
                            targetMatMatTemp = SmaMeanWeightMat(targetMat);
                            break;
                    }
                }
                else
                {
                    // Without preprocessing the fields refer to the caller's Mats themselves.
                    bigMatTemp = bigMat;
                    targetMatMatTemp = targetMat;
                }

                // Either side being empty aborts before MatchTemplate is reached.
                if (bigMatTemp.Empty() || targetMatMatTemp.Empty())
                {
                    if (bigMatTemp != null)
                    {
                        bigMatTemp.Release();
                        Log.SystemErr("findImageAllScreen - bigMatTemp empty");
                    }
                    if (targetMatMatTemp != null)
                    {
                        targetMatMatTemp.Release();
                        Log.SystemErr("findImageAllScreen - targetMatMatTemp empty");
                    }
                    return Point.Empty;
                }

                // A fresh result Mat each call; it is released and disposed once the extrema are
                // read.
                result_out = OutputArray.Create(new Mat());
                // A mask is passed only for SqDiff and CCorrNormed; with any other method useMask
                // has no effect.
                bool IsMaskMethod = TemplateMatchModes.SqDiff.Equals(matchMethod) || TemplateMatchModes.CCorrNormed.Equals(matchMethod);
                if (useMask && IsMaskMethod)
                {
                    Cv2.MatchTemplate(bigMatTemp, targetMatMatTemp, result_out, matchMethod, getMaskMatTemp());
                }
                else
                {
                    Cv2.MatchTemplate(bigMatTemp, targetMatMatTemp, result_out, matchMethod);
                }

                OpenCvSharp.Point minPoint, maxPoint;
                double minValue, maxValue;
                // For a W x H search image and a w x h template the result has (W - w + 1) x (H -
                // h + 1) cells, e.g. 1280x720 and 100x50 give 1181x671; each cell scores the
                // window whose top-left corner it marks.
                Cv2.MinMaxLoc(InputArray.Create(result_out.GetMat()), out minValue, out maxValue, out minPoint, out maxPoint);
                double score = maxValue;
                // Squared-difference methods rate a better fit lower, so minPoint is used and the
                // score is flipped: SqDiffNormed with minValue 0.05 gives a score of 0.95.
                if (TemplateMatchModes.SqDiff.Equals(matchMethod) || TemplateMatchModes.SqDiffNormed.Equals(matchMethod))
                {
                    score = 1 - minValue;
                    // Shifts back by the rect origin: rect at (100,50) and a hit at (10,20) in the
                    // sub-image give (110,70) on the full image.
                    if (rect != default(Rect))
                    {
                        centerPoint.X = rect.X + minPoint.X;
                        centerPoint.Y = rect.Y + minPoint.Y;
                    }
                    else
                    {
                        centerPoint.X = minPoint.X;
                        centerPoint.Y = minPoint.Y;
                    }
                }
                else
                {
                    // All other methods rate a better fit higher, so maxPoint is used with the
                    // same offset.
                    if (rect != default(Rect))
                    {
                        centerPoint.X = rect.X + maxPoint.X;
                        centerPoint.Y = rect.Y + maxPoint.Y;
                    }
                    else
                    {
                        centerPoint.X = maxPoint.X;
                        centerPoint.Y = maxPoint.Y;
                    }
                }

                if (result_out != null)
                {
                    result_out.GetMat().Release();
                    result_out.Dispose();
                }

                // Strict comparison: a score equal to sim counts as a miss, so sim 0.9 rejects 0.9
                // and accepts 0.91.
                if (score <= sim)
                {
                    return Point.Empty;
                }
                else
                {
                    return getCenterPoint();
                }
            }
            catch (Exception ex)
            {
                // OpenCV errors, such as a template larger than the search area, end up here and
                // are reported as no match.
                Log.SystemErr(ex.ToString());
                return Point.Empty;
            }

        }

        /// <summary>
        /// Resizes src to 1280x720 into a local Mat and writes that to a fixed file path; src
        /// itself is unchanged.
        /// </summary>
        public static void ResizeMat(Mat src)
        {
            Mat temp = new Mat();
            Size size = new Size(1280, 720);
            Cv2.Resize(src, temp, size, 0.0, 0.0, InterpolationFlags.Linear);
            Cv2.ImWrite("D:\\TEST\\resizemat.png", temp);
        }


        /// <summary>
        /// threshold is SURF's Hessian response floor: a higher value keeps fewer, stronger
        /// keypoints in both images.
        /// </summary>
        public Point MatchPicBySurf(Mat imgSrc, Mat imgSub, double threshold = 400)
        {
            using (Mat img1 = new Mat())
            {
                using (Mat img2 = new Mat())
                {
                    KeyPoint[] keyPoints1, keyPoints2;//用于存储小图像和大图像的关键点
                    // 4 octaves of 3 layers each; extended gives 128-value descriptors, and
                    // upright skips orientation, so descriptors are not rotation invariant.
                    using (SURF surf = SURF.Create(threshold, 4, 3, true,
                            true))//实例化Surf类
                    {//检测关键点并计算描述表  一共有三种类型的数据   第一种是关键点keypoints，第二种是描述符descriptosrs(特征向量)，第三种是掩码，一般无用
                        // img1 and img2 receive one descriptor row per keypoint found in imgSrc
                        // and imgSub.
                        surf.DetectAndCompute(imgSrc, null, out keyPoints1, img1);
                        surf.DetectAndCompute(imgSub, null, out keyPoints2, img2);
                    }
                    //基于 FLANN  （近似最近邻）算法匹配
                    using (FlannBasedMatcher matcher = new FlannBasedMatcher())
                    {
                        // One DMatch per row of img1: QueryIdx indexes keyPoints1 and TrainIdx
                        // indexes keyPoints2.
                        DMatch[] matches = matcher.Match(img1, img2);
                        //求最小最大距离
                        double maxDistance = 1000;
                        double minDistance = 0;

                        // The loop leaves the largest distance in minDistance and the smallest,
                        // starting from 1000, in maxDistance.
                        for (int i = 0; i < img1.Rows; i++)
                        {
                            double distance = matches[i].Distance;

                            if (distance > minDistance)
                            {
                                minDistance = distance;
                            }

                            if (distance < maxDistance)
                            {
                                maxDistance = distance;
                            }
                        }
                        //筛选较好的匹配点
                        List<Point2f> pst1 = new List<Point2f>();
                        List<Point2f> pst2 = new List<Point2f>();
                        List<DMatch> dm = new List<DMatch>();
                        for (int i = 0; i < img1.Rows; i++)
                        {
                            // Keeps pairs closer than twice the smallest distance, with 0.02 as a
                            // floor so a zero smallest distance still admits near-exact pairs; a
                            // smallest distance of 0.1 gives a cut of 0.2.
                            if (matches[i].Distance < Math.Max(maxDistance * 2, 0.02))
                            {
                                pst1.Add(keyPoints1[matches[i].QueryIdx].Pt);
                                pst2.Add(keyPoints2[matches[i].TrainIdx].Pt);
                                dm.Add(matches[i]);
                            }
                        }
                    }
                    return Point.Empty;
                }
            }

        }

        /// <summary>
        /// StartImageSeek assigns bigMatTemp directly, so the Mat returned here may be a shared
        /// scratch Mat or the caller's own image.
        /// </summary>
        public Mat getBigMatTemp()
        {
            if (bigMatTemp == null)
            {
                bigMatTemp = new Mat();
            }
            return bigMatTemp;
        }

        public Mat gettargetMatMatTemp()
        {
            if (targetMatMatTemp == null)
            {
                targetMatMatTemp = new Mat();
            }
            return targetMatMatTemp;
        }

        /// <summary>
        /// Created as an empty Mat; StartImageSeek passes it to MatchTemplate as the mask as it
        /// stands.
        /// </summary>
        public Mat getMaskMatTemp()
        {
            if (maskMatTemp == null)
            {
                maskMatTemp = new Mat();
            }
            return maskMatTemp;
        }

        /// <summary>
        /// Created empty on first use; OpenCV reallocates an output Mat to the size and type each
        /// call needs, so one scratch Mat serves frames of any size.
        /// </summary>
        public Mat getTempBigMatA()
        {
            if (tempBigMatA == null)
            {
                tempBigMatA = new Mat();
            }
            return tempBigMatA;
        }

        public Mat getTempBigMatB()
        {
            if (tempBigMatB == null)
            {
                tempBigMatB = new Mat();
            }
            return tempBigMatB;
        }

        public Mat getTempBigMatC()
        {
            if (tempBigMatC == null)
            {
                tempBigMatC = new Mat();
            }
            return tempBigMatC;
        }

        public Mat getTempBigMatD()
        {
            if (tempBigMatD == null)
            {
                tempBigMatD = new Mat();
            }
            return tempBigMatD;
        }

        public Mat getTempBigMatE()
        {
            if (tempBigMatE == null)
            {
                tempBigMatE = new Mat();
            }
            return tempBigMatE;
        }

        public Mat getTempBigMatF()
        {
            if (tempBigMatF == null)
            {
                tempBigMatF = new Mat();
            }
            return tempBigMatF;
        }


        /// <summary>
        /// Template-side scratch, using the same lazy pattern as the frame-side getters.
        /// </summary>
        public Mat getTempSmaMatA()
        {
            if (tempSmaMatA == null)
            {
                tempSmaMatA = new Mat();
            }
            return tempSmaMatA;
        }

        public Mat getTempSmaMatB()
        {
            if (tempSmaMatB == null)
            {
                tempSmaMatB = new Mat();
            }
            return tempSmaMatB;
        }

        public Mat getTempSmaMatC()
        {
            if (tempSmaMatC == null)
            {
                tempSmaMatC = new Mat();
            }
            return tempSmaMatC;
        }

        public Mat getTempSmaMatD()
        {
            if (tempSmaMatD == null)
            {
                tempSmaMatD = new Mat();
            }
            return tempSmaMatD;
        }

        public Mat getTempSmaMatE()
        {
            if (tempSmaMatE == null)
            {
                tempSmaMatE = new Mat();
            }
            return tempSmaMatE;
        }

        public Mat getTempSmaMatF()
        {
            if (tempSmaMatF == null)
            {
                tempSmaMatF = new Mat();
            }
            return tempSmaMatF;
        }

        /// <summary>
        /// Built once and kept until ReleaseAndClearMat; a 3x3 ellipse switches off the four
        /// corners, leaving a cross.
        /// </summary>
        public Mat getElementA()
        {
            if (elementA == null)
            {
                elementA = Cv2.GetStructuringElement(MorphShapes.Ellipse, new Size(3, 3));
            }
            return elementA;
        }

        /// <summary>
        /// 3x3 rectangle with all nine cells on, so erosion and dilation look at the full
        /// neighbourhood.
        /// </summary>
        public Mat getElementB()
        {
            if (elementB == null)
            {
                elementB = Cv2.GetStructuringElement(MorphShapes.Rect, new Size(3, 3));
            }
            return elementB;
        }

        /// <summary>
        /// Set to the raw size by RefreshImageSize, then replaced by switchToMobileLoc with the
        /// normalized size during a rebuild.
        /// </summary>
        public int ScreenWidth
        {
            get
            {
                return m_screen_w;
            }
            set
            {
                m_screen_w = value;
            }
        }
        public int ScreenHeight
        {
            get
            {
                return m_screen_h;
            }
            set
            {
                m_screen_h = value;
            }
        }

        public static Converter<Point2f, object> Point2fToPoint2d
        {
            get;
            private set;
        }

        public static Mat handleCNPathImage(string imagePath)
        {
            // A missing file is logged and yields null rather than an exception.
            if (!File.Exists(imagePath))
            {
                Log.SystemErr("handleCNPathImage file is null .");
                return null;
            }
            FileStream fs = new FileStream(imagePath, FileMode.Open, FileAccess.Read);//将文件已流的形式读取到内存中
            int byteLength = (int)fs.Length;
            Byte[] fileByteArray = new Byte[byteLength];
            fs.Read(fileByteArray, 0, byteLength);
            // Rewinds because the Read above left the stream at its end, which Image.FromStream
            // would otherwise see as empty.
            fs.Position = 0;
            System.Drawing.Image img = System.Drawing.Image.FromStream(fs);
            // Copying into a new Bitmap detaches the pixels from the stream, which GDI+ otherwise
            // needs open while the image is in use.
            var bitmapTmp = new Bitmap(img);
            fs.Dispose();
            fs.Close();
            Array.Clear(fileByteArray, 0, byteLength);
            fileByteArray = null;
            // ToMat copies the pixels into a new Mat, so both GDI+ images can be disposed
            // afterwards.
            var mat = BitmapConverter.ToMat(bitmapTmp);
            bitmapTmp.Dispose();
            img.Dispose();
            return mat;
        }


        public static Mat BitmapToMat(Bitmap srcbit)
        {
            // Copies width*height*4 bytes from the locked bitmap and wraps them, with the bitmap's
            // stride, as 3-channel 8-bit data; the bitmap is unlocked before the Mat is built.
            int imgWidth = srcbit.Width;
            int imgHeight = srcbit.Height;
            int Len = imgWidth * imgHeight;
            byte[] rgbValues = new byte[Len * 4];
            int bmpStep;
            Rectangle rect = new Rectangle(0, 0, imgWidth, imgHeight);
            BitmapData bmpData = srcbit.LockBits(rect, ImageLockMode.ReadWrite, srcbit.PixelFormat);
            Marshal.Copy(bmpData.Scan0, rgbValues, 0, Len * 4);
            bmpStep = bmpData.Stride;
            srcbit.UnlockBits(bmpData);
            Mat src = Mat.FromPixelData(srcbit.Height, srcbit.Width, MatType.CV_8UC3, rgbValues, bmpStep);
            src.ConvertTo(src, MatType.CV_8UC3);
            return src;
        }

        /// <summary>
        /// Returns null when the buffers are missing, the connection is absent, or GetScreenData
        /// returns a negative value. Otherwise returns m_ReSize, which this class owns and
        /// overwrites on the next call, so callers must not release it.
        /// </summary>
        public Mat ScreenIntToMat(int w, int h)
        {
            if (m_screenPauseFlag)
            {
                // The flag drops even if the stored size is 0 and the build fails, so a failed
                // build is retried only after RefreshImageSize.
                InitImageData(ScreenWidth, ScreenHeight);
                m_screenPauseFlag = false;
            }

            if (m_ReSize != null && m_screenPicByte != null && m_screenBitmap != null && Rectangle.Empty != m_screenRect && m_controlMode.getMainFrame().getConnectionLogic() != null)
            {
                if (m_controlMode.getMainFrame().getConnectionLogic().GetScreenData(m_screenPicByte) < 0)
                {
                    return null;
                }
                m_screenBitmapData = m_screenBitmap.LockBits(m_screenRect, ImageLockMode.ReadWrite, m_screenBitmap.PixelFormat);
                if (m_screenBitmapData != null)
                {
                    IntPtr srcPtr = m_screenBitmapData.Scan0;
                    // Byte count is width*height*4 (the shift by 2 multiplies by 4); a 32bpp
                    // bitmap's stride equals width*4, so rows line up with the raw buffer.
                    Marshal.Copy(m_screenPicByte, 0, srcPtr, m_screenBitmapData.Width * m_screenBitmapData.Height <<2);
                    m_screenBitmap.UnlockBits(m_screenBitmapData);
                    Mat src = BitmapConverter.ToMat(m_screenBitmap);
                    // Scales the frame to the normalized size, e.g. a 1920x1080 frame becomes
                    // 1280x720.
                    Cv2.Resize(src, m_ReSize, m_screenHandleSize, 0.0, 0.0, InterpolationFlags.Linear);
                    // Optional dump of the resized frame, switched by a setting.
                    if (SettingValue.getInstance().getIsNeedSmageSeekScreenshot())
                    {
                        Cv2.ImWrite(GameHotkeyConstant.GAME_HOTKEY_PARENT_FOLDER + "\\ImageSeekPic.PNG", m_ReSize);
                    }
                    // src is a per-call Mat from ToMat and is freed here, while m_ReSize stays
                    // alive for the caller.
                    src.Release();
                    return m_ReSize;
                }
            }
            return null;
        }

        private void InitImageData(int w, int h)
        {
            // Order matters: ClearImageData resets m_screenHandleSize, so switchToMobileLoc must
            // run after it. The byte buffer and bitmap use the raw w and h, and only the resize
            // target uses the normalized size.
            if (w != 0 && h != 0)
            {
                ClearImageData();
                switchToMobileLoc(w, h);
                m_ReSize = new Mat();
                //转换成byte数组
                m_screenPicByte = new byte[w * h << 2];
                //创建画布
                m_screenBitmap = new Bitmap(w, h, PixelFormat.Format32bppArgb);
                //创建作用域
                m_screenRect = new Rectangle(0, 0, w, h);
            }
            else
            {
                // A zero width or height allocates nothing, so ScreenIntToMat's readiness check
                // keeps failing.
                Log.SystemErr("smart match pictures init image data is 0 err --w:" + w + " --h:" + h);
            }
        }

        public void RefreshImageSize(int w, int h)
        {
            // Either dimension 0 is rejected with a log entry, leaving the previous size and flag
            // untouched; otherwise the next ScreenIntToMat rebuilds the buffers.
            if (w != 0 && h != 0)
            {
                ScreenWidth = w;
                ScreenHeight = h;
                m_screenPauseFlag = true;
            }
            else
            {
                Log.SystemErr("smart match pictures refresh image size is 0 err --w:" + w + " --h:" + h);
            }
        }

        private void ClearImageData()
        {
            // Releases the resize target, disposes the bitmap, drops the byte buffer and
            // BitmapData, and zeroes the handle size and rectangle, which makes ScreenIntToMat's
            // readiness check fail until InitImageData runs.
            if (m_ReSize != null)
            {
                m_ReSize.Release();
                m_ReSize = null;
            }
            if (default(Size) != m_screenHandleSize)
            {
                m_screenHandleSize = default(Size);
            }
            if (m_screenPicByte != null)
            {
                m_screenPicByte = null;
            }
            if (m_screenBitmap != null)
            {
                m_screenBitmap.Dispose();
                m_screenBitmap = null;
            }
            if (m_screenBitmapData != null)
            {
                m_screenBitmapData = null;
            }
            if (Rectangle.Empty != m_screenRect)
            {
                m_screenRect = Rectangle.Empty;
            }
        }


        /**自适应图片大小
     * 
     * 
     */
        public Mat changeImageSize(Mat src, int w, int h)
        {
            // Writes into tempBigMatA, the scratch the frame-side pipelines also use, so the
            // returned Mat is overwritten by the next preprocessing call.
            Cv2.Resize(src, getTempBigMatA(), new Size(w, h), 0.0, 0.0, InterpolationFlags.Linear);
            Cv2.ImWrite("D:\\TEST\\TTTT.png", getTempBigMatA());
            return getTempBigMatA();
        }

        public void switchToMobileLoc(int req_w_t, int req_h_t)
        {
            // Normalizes a capture size to a short side of 720 and a long side that is a multiple
            // of 16, choosing the rounding whose aspect ratio is nearer the original, and keeps
            // the orientation.
            int req_min = 0;
            double req_radio = 0;
            if (req_w_t > req_h_t)
            {
                req_min = req_h_t;
                req_radio = 1.0 * req_h_t / (1.0 * req_w_t);
            }
            else
            {
                req_min = req_w_t;
                req_radio = 1.0 * req_w_t / (1.0 * req_h_t);
            }
            int min_tmp = 0;
            int max_tmp = 0;
            // The short side always ends as 720, whatever the input.
            if (req_min != 720)
            {
                req_min = 720;
            }
            min_tmp = req_min;
            double max_tmp_2 = 0;
            // Ideal long side, truncated to an integer: 1920x1080 has ratio 0.5625, and 720 /
            // 0.5625 = 1280.
            max_tmp_2 = (int)(req_min / req_radio);
            // Adding 15 and clearing the low 4 bits rounds up to a multiple of 16, and clearing
            // them alone rounds down: 1560 gives 1568 and 1552.
            int max_plus = (int)max_tmp_2 + 15;
            int max_tmp_a = max_plus & ~15;
            int max_dec = (int)max_tmp_2 & ~15;
            double z_rate = 1.0 * req_min / (1.0 * max_tmp_a);
            double k_rate = 1.0 * req_min / (1.0 * max_dec);
            double z_val = req_radio - z_rate;
            double k_val = k_rate - req_radio;
            // Keeps the candidate whose ratio differs less from the original, and a tie takes the
            // rounded-up one. For 2340x1080 the ratio is 0.4615; 720/1568 is off by about 0.00235
            // and 720/1552 by about 0.00238, so 1568 wins.
            if (z_val > k_val)
            {
                max_tmp = max_dec;
            }
            else
            {
                max_tmp = max_tmp_a;
            }
            // Landscape input swaps the pair so the width is the long side: 1920x1080 ends as
            // 1280x720, while 1080x1920 stays portrait as 720x1280.
            if (req_w_t > req_h_t)
            {
                int tmp = max_tmp;
                max_tmp = min_tmp;
                min_tmp = tmp;
            }
            // These overwrite the raw size that RefreshImageSize stored.
            ScreenWidth = min_tmp;
            ScreenHeight = max_tmp;
            m_screenHandleSize = new Size(min_tmp, max_tmp);
        }


        public void HandleImageSeekMsg(int msg, DeviceInfo deviceInfo)
        {
            // Only logs when both picture dimensions are 0; a single zero dimension passes
            // silently, and msg is not read.
            if (deviceInfo.PicWidth == 0 && deviceInfo.PicHeight == 0)
            {
                Log.SystemErr("Device Info Err PicWidth = " + deviceInfo.PicWidth + " -- PicHeight = " + deviceInfo.PicHeight);
            }
        }
    }
}
