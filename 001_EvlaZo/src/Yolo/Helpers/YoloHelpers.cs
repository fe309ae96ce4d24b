using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace EvlaZo.Yolo.Helpers
{
    /// <summary>
    /// The image-independent steps of a YOLO detection: the letterbox that fits a frame into the
    /// model input, decoding of the raw output rows into boxes, and non-maximum suppression.
    /// </summary>
    public static class YoloHelpers
    {
        /// <summary>
        /// Scale and padding that fit a srcW x srcH frame into a dstW x dstH input without
        /// distortion, centred.
        /// </summary>
        public static (float Scale, float PadX, float PadY) Letterbox(int srcW, int srcH, int dstW, int dstH)
        {
            float scale = Math.Min((float)dstW / srcW, (float)dstH / srcH);
            return (scale, (dstW - srcW * scale) / 2f, (dstH - srcH * scale) / 2f);
        }

        /// <summary>
        /// A centre-size box in model-input pixels back to a rectangle in the frame, clipped to it.
        /// </summary>
        public static SKRect ToSource(float cx, float cy, float w, float h, float scale, float padX, float padY, int srcW, int srcH)
        {
            float left = (cx - w / 2f - padX) / scale;
            float top = (cy - h / 2f - padY) / scale;
            float right = (cx + w / 2f - padX) / scale;
            float bottom = (cy + h / 2f - padY) / scale;
            return new SKRect(Clamp(left, srcW), Clamp(top, srcH), Clamp(right, srcW), Clamp(bottom, srcH));
        }

        private static float Clamp(float v, int max)
        {
            return Math.Max(0f, Math.Min(v, max));
        }

        /// <summary>
        /// YOLOv5 output: rows of (cx, cy, w, h, objectness, class scores...). A row is kept when
        /// objectness times its best class score reaches confThres.
        /// </summary>
        public static List<(float Cx, float Cy, float W, float H, float Score, int Class)> DecodeV5(float[] output, int rows, int dims, float confThres)
        {
            var list = new List<(float, float, float, float, float, int)>();
            for (int i = 0; i < rows; i++)
            {
                int o = i * dims;
                float obj = output[o + 4];
                if (obj < confThres)
                {
                    continue;
                }
                int best = -1;
                float bestScore = 0f;
                for (int c = 5; c < dims; c++)
                {
                    float s = output[o + c] * obj;
                    if (s > bestScore)
                    {
                        bestScore = s;
                        best = c - 5;
                    }
                }
                if (best >= 0 && bestScore >= confThres)
                {
                    list.Add((output[o], output[o + 1], output[o + 2], output[o + 3], bestScore, best));
                }
            }
            return list;
        }

        /// <summary>
        /// YOLOv8/v9 output: dims rows of candidates columns, (cx, cy, w, h, class scores...) with
        /// no objectness.
        /// </summary>
        public static List<(float Cx, float Cy, float W, float H, float Score, int Class)> DecodeV8(float[] output, int dims, int candidates, float confThres)
        {
            var list = new List<(float, float, float, float, float, int)>();
            for (int i = 0; i < candidates; i++)
            {
                int best = -1;
                float bestScore = 0f;
                for (int c = 4; c < dims; c++)
                {
                    float s = output[c * candidates + i];
                    if (s > bestScore)
                    {
                        bestScore = s;
                        best = c - 4;
                    }
                }
                if (best >= 0 && bestScore >= confThres)
                {
                    list.Add((output[i], output[candidates + i], output[2 * candidates + i], output[3 * candidates + i], bestScore, best));
                }
            }
            return list;
        }

        /// <summary>
        /// Intersection over union of two rectangles; 0 when either is empty.
        /// </summary>
        public static float IoU(SKRect a, SKRect b)
        {
            float w = Math.Min(a.Right, b.Right) - Math.Max(a.Left, b.Left);
            float h = Math.Min(a.Bottom, b.Bottom) - Math.Max(a.Top, b.Top);
            if (w <= 0 || h <= 0)
            {
                return 0f;
            }
            float inter = w * h;
            float union = a.Width * a.Height + b.Width * b.Height - inter;
            return union <= 0 ? 0f : inter / union;
        }

        /// <summary>
        /// Indexes of the boxes kept, best score first: a box is dropped when it overlaps a kept
        /// box of the same class by more than iouThres.
        /// </summary>
        public static List<int> NonMaxSuppression(IList<SKRect> boxes, IList<float> scores, IList<int> classes, float iouThres)
        {
            var kept = new List<int>();
            foreach (int i in Enumerable.Range(0, boxes.Count).OrderByDescending(i => scores[i]))
            {
                if (!kept.Any(k => classes[k] == classes[i] && IoU(boxes[k], boxes[i]) > iouThres))
                {
                    kept.Add(i);
                }
            }
            return kept;
        }
    }
}
