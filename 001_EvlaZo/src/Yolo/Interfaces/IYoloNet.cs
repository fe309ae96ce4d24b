/*
 * Declares a disposable YOLO detector that takes label names, or falls back to defaults, and
 * returns predictions for a bitmap.
 */
using System;
using SkiaSharp;
using System.Collections.Generic;
using EvlaZo.Yolo.Models;

namespace EvlaZo.Yolo.Interfaces
{
    public interface IYoloNet : IDisposable
    {
        void SetupLabels(string[] labels);

        void SetupYoloDefaultLabels();

        List<YoloPredictionModel> Predict(SKBitmap image, float conf_thres = 0f, float iou_thres = 0f);
    }
}
