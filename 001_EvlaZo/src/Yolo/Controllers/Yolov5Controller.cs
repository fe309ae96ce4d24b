/*
 * Runs an ONNX object-detection model whose output has the YOLOv5 layout on an SKBitmap and
 * returns the boxes it finds in the bitmap's own coordinates. The constructor opens the session,
 * with CUDA when asked for and available, and reads the input size from the model; labels come
 * from SetupLabels or from the model's "names" metadata. Predict letterboxes the frame onto a gray
 * canvas, packs it into a normalised planar RGB tensor, runs the session, decodes the first output
 * through the virtual Decode, maps boxes back to the frame and applies per-class non-maximum
 * suppression. A subclass changes only Decode to read another output layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;
using SkiaSharp;
using EvlaZo.Yolo.Helpers;
using EvlaZo.Yolo.Interfaces;
using EvlaZo.Yolo.Models;

namespace EvlaZo.Yolo.Controllers
{
    /// <summary>
    /// Yolov5检测控制器: runs an ONNX YOLOv5 model on a frame. The frame is letterboxed into the
    /// model input, the output decoded, overlapping boxes suppressed and the boxes mapped back to
    /// the frame.
    /// </summary>
    public class Yolov5Controller : IYoloNet
    {
        private readonly InferenceSession _session;
        private readonly string _inputName;
        private readonly int _inputW;
        private readonly int _inputH;
        private YoloLabel[] _labels = new YoloLabel[0];

        /// <summary>
        /// 初始化Yolo检测
        /// </summary>
        /// <param name="modelPath">模型路径</param>
        /// <param name="useCuda">是否使用cuda</param>
        public Yolov5Controller(string modelPath, bool useCuda = false)
        {
            SessionOptions options = new SessionOptions();
            if (useCuda)
            {
                try
                {
                    options = SessionOptions.MakeSessionOptionWithCudaProvider();
                }
                catch (Exception)
                {
                    // No CUDA here: the CPU runs the model.
                }
            }
            _session = new InferenceSession(modelPath, options);
            // Only the first model input is used, and its name is needed again when Predict builds
            // the Run input.
            var input = _session.InputMetadata.First();
            _inputName = input.Key;
            int[] dims = input.Value.Dimensions;
            // The shape is read as [batch, channels, height, width]; a dynamic axis (-1 or 0) or a
            // shorter shape falls back to 640, so [1, 3, -1, -1] gives a 640x640 input.
            _inputH = dims.Length > 3 && dims[2] > 0 ? dims[2] : 640;
            _inputW = dims.Length > 3 && dims[3] > 0 ? dims[3] : 640;
        }

        public void SetupLabels(string[] labels)
        {
            // Each Id is the array position, which matches the class index the decoders return;
            // null gives no labels, so Predict names every class by its number.
            _labels = (labels ?? new string[0]).Select((name, i) => new YoloLabel { Id = i, Name = name }).ToArray();
        }

        /// <summary>
        /// Takes the class names the model carries in its metadata ("names": {0: 'a', 1: 'b'}).
        /// </summary>
        public void SetupYoloDefaultLabels()
        {
            string names;
            if (_session.ModelMetadata.CustomMetadataMap.TryGetValue("names", out names))
            {
                // The numeric keys are matched but not used, so Ids follow the order of
                // appearance: "{0: 'person', 1: 'car'}" gives person then car. Without a "names"
                // entry the labels stay as they were.
                SetupLabels(Regex.Matches(names, @"\d+\s*:\s*['""]([^'""]*)['""]").Cast<Match>().Select(m => m.Groups[1].Value).ToArray());
            }
        }

        /// <summary>
        /// With the default thresholds, a candidate is kept when its best score is positive, and
        /// any overlap at all drops a weaker box of the same class.
        /// </summary>
        public List<YoloPredictionModel> Predict(SKBitmap image, float conf_thres = 0f, float iou_thres = 0f)
        {
            // For example, 1280x720 into 640x640 gives a scale of 0.5, PadX 0 and PadY 140.
            var box = YoloHelpers.Letterbox(image.Width, image.Height, _inputW, _inputH);
            var tensor = new DenseTensor<float>(new[] { 1, 3, _inputH, _inputW });
            using (var input = new SKBitmap(_inputW, _inputH, SKColorType.Rgba8888, SKAlphaType.Premul))
            {
                using (var canvas = new SKCanvas(input))
                {
                    // The padding bars are filled with gray (114, 114, 114) before the scaled
                    // frame is drawn over the centre.
                    canvas.Clear(new SKColor(114, 114, 114));
                    canvas.DrawBitmap(image, SKRect.Create(box.PadX, box.PadY, image.Width * box.Scale, image.Height * box.Scale));
                }
                // Pixels are row-major, so index y * width + x; alpha is dropped, and each channel
                // goes to its own plane scaled to 0..1.
                SKColor[] pixels = input.Pixels;
                for (int y = 0; y < _inputH; y++)
                {
                    for (int x = 0; x < _inputW; x++)
                    {
                        SKColor c = pixels[y * _inputW + x];
                        tensor[0, 0, y, x] = c.Red / 255f;
                        tensor[0, 1, y, x] = c.Green / 255f;
                        tensor[0, 2, y, x] = c.Blue / 255f;
                    }
                }
            }

            List<(float Cx, float Cy, float W, float H, float Score, int Class)> found;
            using (var results = _session.Run(new[] { NamedOnnxValue.CreateFromTensor(_inputName, tensor) }))
            {
                var output = results.First().AsTensor<float>();
                found = Decode(output.ToArray(), output.Dimensions.ToArray(), conf_thres);
            }

            // The rects, scores and classes lists share indexes with found, so the indexes that
            // NonMaxSuppression returns address all of them.
            var rects = found.Select(f => YoloHelpers.ToSource(f.Cx, f.Cy, f.W, f.H, box.Scale, box.PadX, box.PadY, image.Width, image.Height)).ToList();
            var kept = YoloHelpers.NonMaxSuppression(rects, found.Select(f => f.Score).ToList(), found.Select(f => f.Class).ToList(), iou_thres);
            // A class index beyond the loaded labels gets a label made on the spot, named by its
            // number.
            return kept.Select(i => new YoloPredictionModel
            {
                Label = found[i].Class < _labels.Length ? _labels[found[i].Class] : new YoloLabel { Id = found[i].Class, Name = found[i].Class.ToString() },
                Rectangle = rects[i],
                Score = found[i].Score
            }).ToList();
        }

        /// <summary>
        /// Output [1, rows, 5 + classes].
        /// </summary>
        protected virtual List<(float Cx, float Cy, float W, float H, float Score, int Class)> Decode(float[] output, int[] dims, float confThres)
        {
            // Here dims[1] is the number of rows and dims[2] the values per row, which is 5 plus
            // the class count.
            return YoloHelpers.DecodeV5(output, dims[1], dims[2], confThres);
        }

        public void Dispose()
        {
            _session?.Dispose();
        }
    }
}
