/*
 * Loads a YOLOv5 ONNX model and a JSON table of key entries grouped by package name, then finds a
 * named on-screen element and returns its centre in mobile-device coordinates. The constructor
 * calls InitData, which fills _dataCache first and only then creates _yolov5 with every detection
 * label from all packages. If either file is missing or loading fails, the fields stay null. The
 * lookup methods map several package names onto one shared key before reading the cache.
 * SearchByRect and SearchByGrid resolve the entry, predict on a screen capture, keep the
 * detections with the entry's Label, and take the first one lying wholly inside a region.
 */
using Newtonsoft.Json;
using SkiaSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Control;
using EvlaZo.Helper;
using EvlaZo.Yolo.Controllers;
using EvlaZo.Yolo.Models;

namespace EvlaZo.GameHotKey.Controller
{
    /// <summary>
    /// 智能按键检测控制器
    /// </summary>
    public class GameSmartKeyController : IDisposable
    {
        /// <summary>
        /// Both paths join the application base directory with a backslash-separated relative path,
        /// so the model and config must sit in resource\mod under it.
        /// </summary>
        private readonly string _modPath = AppContext.BaseDirectory + @"resource\mod\EvlaZo_Mod.onnx";
        private readonly string _cfgPath = AppContext.BaseDirectory + @"resource\mod\EvlaZo_Mod_Configs.json";
        /// <summary>
        /// Stays null until InitData has parsed a non-null config and built the model;
        /// SearchPredictions returns null while it is null.
        /// </summary>
        private Yolov5Controller _yolov5;
        private GameControlMode _controlMode;
        /// <summary>
        /// Key entries per package name, deserialized straight from the config JSON, whose
        /// top-level property names become the keys.
        /// </summary>
        private ConcurrentDictionary<string, List<SmartKeyModel>> _dataCache;

        public GameSmartKeyController(GameControlMode controlMode, bool isUseGpu = false)
        {
            _controlMode = controlMode;
            InitData(isUseGpu);
        }

        /// <summary>
        /// 获取英文映射列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetLabelEnList()
        {
            // These package names all collapse to the pubgmhd key, so they share one entry list;
            // any other name is used as is and must exist as a key, since the indexer has no
            // fallback.
            var pack = _controlMode.getPackName();
            if (_controlMode.getPackName().Equals("com.tencent.tmgp.pubgm") ||
                _controlMode.getPackName().Equals("com.tencent.tmgp.pubgmhd") ||
                _controlMode.getPackName().Equals("com.tencent.ig") ||
                _controlMode.getPackName().Equals("com.tencent.igce") ||
                _controlMode.getPackName().Equals("com.pubg.krmobile") ||
                _controlMode.getPackName().Equals("com.tencent.tmgp.pubgmhdce"))
            {
                pack = "com.tencent.tmgp.pubgmhd";
            }
            var cache = _dataCache[pack];
            // Keeps only entries that have both an English label and a macro, then removes
            // repeated labels while keeping their first-seen order.
            return cache?.Where(t => !string.IsNullOrEmpty(t.LabelEn) && !string.IsNullOrEmpty(t.Macro)).Select(t => t.LabelEn).Distinct().ToList();
        }

        /// <summary>
        /// 获取中文映射列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetLableCnList()
        {
            var pack = _controlMode.getPackName();
            if (_controlMode.getPackName().Equals("com.tencent.tmgp.pubgm") ||
                _controlMode.getPackName().Equals("com.tencent.tmgp.pubgmhd") ||
                _controlMode.getPackName().Equals("com.tencent.ig") ||
                _controlMode.getPackName().Equals("com.tencent.igce") ||
                _controlMode.getPackName().Equals("com.pubg.krmobile") ||
                _controlMode.getPackName().Equals("com.tencent.tmgp.pubgmhdce"))
            {
                pack = "com.tencent.tmgp.pubgmhd";
            }
            var cache = _dataCache[pack];
            // Same filtering as the English list, but over LabelCn, so an entry with a Chinese
            // label and no macro is left out.
            return cache?.Where(t => !string.IsNullOrEmpty(t.LabelCn) && !string.IsNullOrEmpty(t.Macro)).Select(t => t.LabelCn).Distinct().ToList();
        }

        /// <summary>
        /// Accepts either the Chinese or the English label, so callers can pass whichever list they
        /// showed; the first entry in file order wins.
        /// </summary>
        public SmartKeyModel GetSmartKeyModel(string name)
        {
            var pack = _controlMode.getPackName();
            if (_controlMode.getPackName().Equals("com.tencent.tmgp.pubgm") ||
                _controlMode.getPackName().Equals("com.tencent.tmgp.pubgmhd") ||
                _controlMode.getPackName().Equals("com.tencent.ig") ||
                _controlMode.getPackName().Equals("com.tencent.igce") ||
                _controlMode.getPackName().Equals("com.pubg.krmobile") ||
                _controlMode.getPackName().Equals("com.tencent.tmgp.pubgmhdce"))
            {
                pack = "com.tencent.tmgp.pubgmhd";
            }
            var cache = _dataCache[pack];
            // Returns null when nothing matches. An entry with a null LabelCn throws before
            // LabelEn is checked.
            return cache?.Where(t => t.LabelCn.Equals(name) || t.LabelEn.Equals(name)).FirstOrDefault();
        }

        /// <summary>
        /// Flattens every package's entries into one distinct array of model labels; the
        /// null-conditional gives null when no config was loaded.
        /// </summary>
        private string[] GetAllLableArry()
        {
            return _dataCache?.SelectMany(v => v.Value).Select(t => t.Label).Distinct().ToArray();
        }

        /// <summary>
        /// Captures the current mirror screen and runs the model on it with 0.5f and 0.45f as the
        /// two threshold arguments; null means no image or no model, and callers treat it as no
        /// match.
        /// </summary>
        private List<YoloPredictionModel> SearchPredictions(string label = "")
        {
            List<YoloPredictionModel> ret = null;
            var img = _controlMode.ScreenInfoHandleTools.ScreenDataSwitchToSKBitmap();
            if (img == null || _yolov5 == null) return ret;
            long stime = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            ret = _yolov5.Predict(img, 0.5f, 0.45f);
            if (GlobalConfigHelper.Instance.SettingsModel.IsOpenDebugMode)
            {
                // Debug output only: draws each detection onto the captured bitmap itself, then
                // writes it out as a JPEG.
                var paint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = 1, IsAntialias = true, Color = SKColors.Orange };
                var paintFont = new SKPaint { TextSize = 16, IsAntialias = true, Color = SKColors.AliceBlue, IsStroke = false };
                var paintFontBg = new SKPaint { IsAntialias = true, Color = SKColors.Orange, IsStroke = false };
                var name = label;
                using (var canvas = new SKCanvas(img))
                {
                    foreach (var pred in ret)
                    {
                        // The score is rounded to two decimals just for the drawn caption, e.g.
                        // 0.8734 shows as "(0.87)".
                        var val = Math.Round(pred.Score.Value, 2);
                        canvas.DrawRect(pred.Rectangle, paint);
                        var text = $"{pred.Label.Name} ({val})";

                        var textWidth = paintFont.MeasureText(text); // 计算文本占位的宽
                        // The caption background is 18 px tall and as wide as the measured text,
                        // placed right above the box; the text starts 5 px in and 5 px above the
                        // box top.
                        SKRect textBounds = new SKRect(pred.Rectangle.Left, pred.Rectangle.Top - 18, pred.Rectangle.Left + textWidth, pred.Rectangle.Top);
                        canvas.DrawRect(textBounds, paintFontBg);
                        float tx = pred.Rectangle.Left + 5;
                        float ty = pred.Rectangle.Top - 5;
                        canvas.DrawText(text, tx, ty, paintFont);
                    }
                    canvas.Flush();
                    // The file name carries the label, so each label overwrites its own image, and
                    // the default empty label gives demo_result_.jpg.
                    using (var stream = new SKFileWStream("./resource/mod/demo_result_" + name + ".jpg"))
                    {
                        img.Encode(stream, SKEncodedImageFormat.Jpeg, 100);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 坐标转换{网格x*y等份划分}
        /// </summary>
        /// <param name="col">数据源x</param>
        /// <param name="row">数据源y</param>
        /// <param name="selectCol">目标坐标x</param>
        /// <param name="selectRow">目标坐标y</param>
        /// <returns></returns>
        private SKRect SKRectGrid(int col, int row, int selectCol, int selectRow)
        {
            SKRect skRect = SKRect.Empty;
            // Only grids from 1 to 4 on both axes are accepted; anything else, including the 0
            // defaults of SearchByGrid, becomes a single cell covering the whole mirror.
            if (col <= 4 && col >= 1 && row <= 4 && row >= 1)
            {
            }
            else
            {
                col = 1;
                row = 1;
            }
            if (col == 1 && row == 1)
            {
                selectCol = 1;
                selectRow = 1;
            }
            else
            {
                // The selected cell is clamped into 1..col and 1..row, so cell 5 on a 3-column
                // grid becomes column 3.
                if (selectCol > col)
                {
                    selectCol = col;
                }
                else if (selectCol < 1)
                {
                    selectCol = 1;
                }
                if (selectRow > row)
                {
                    selectRow = row;
                }
                else if (selectRow < 1)
                {
                    selectRow = 1;
                }
            }
            // A 1 px inset: it is taken off the mirror size before dividing and used as the
            // minimum left/top, so the first column starts at 1 instead of 0.
            int width = 1;
            int mWidth = (_controlMode.ScreenInfoHandleTools.MirrorW - width) / col;
            int mHeight = (_controlMode.ScreenInfoHandleTools.MirrorH - width) / row;
            // If the mirror is smaller than the grid, the integer division gives 0 and
            // SKRect.Empty is returned.
            if (mWidth != 0 && mHeight != 0)
            {
                int cellLeft = mWidth * (selectCol - 1);
                if (cellLeft == 0) cellLeft = width;
                int cellTop = mHeight * (selectRow - 1);
                if (cellTop == 0) cellTop = width;
                skRect = new SKRect(cellLeft, cellTop, cellLeft + mWidth, cellTop + mHeight);
            }
            return skRect;
        }

        /// <summary>
        /// 根据截图测试范围设置检索
        /// </summary>
        /// <param name="lable">名称标识</param>
        /// <param name="x">起点x</param>
        /// <param name="y">起点y</param>
        /// <param name="w">宽</param>
        /// <param name="h">高</param>
        /// <returns></returns>
        public Point SearchByRect(string lable, int x, int y, int w, int h)
        {
            var ret = GetSmartKeyModel(lable);
            if (ret != null)
            {
                var results = SearchPredictions(lable);
                if (results != null)
                {
                    SKRect skRect = new SKRect(x, y, x + w, y + h);
                    // Detections are matched on the entry's model Label, not on the display label
                    // the caller passed.
                    var ps = results.FindAll(p => p.Label.Name.Equals(ret.Label));
                    if (ps != null)
                    {
                        // Contains needs the whole detection box inside the region, and the first
                        // such detection in prediction order is used.
                        var target = ps.Find(p => skRect.Contains(p.Rectangle));
                        if (target != null)
                        {
                            // The box centre is converted from mirror-image space by passing the
                            // mobile dimension, the mirror dimension and the coordinate for each
                            // axis.
                            int rx = GameHotkeyConstant.SwitchImageToMobileLocation(_controlMode.MobileWidth, _controlMode.ScreenInfoHandleTools.MirrorW, (int)target.Rectangle.MidX);
                            int ry = GameHotkeyConstant.SwitchImageToMobileLocation(_controlMode.MobileHeight, _controlMode.ScreenInfoHandleTools.MirrorH, (int)target.Rectangle.MidY);
                            return new Point(rx, ry);
                        }
                    }
                }
            }
            return Point.Empty;
        }

        /// <summary>
        /// 根据自定义网格设置检索
        /// </summary>
        /// <param name="lable">名称标识</param>
        /// <param name="col">网格宽</param>
        /// <param name="row">网格高</param>
        /// <param name="selectCol">自定义宽度</param>
        /// <param name="selectRow">自定义高度</param>
        /// <returns></returns>
        public Point SearchByGrid(string lable, int col = 0, int row = 0, int selectCol = 0, int selectRow = 0)
        {
            var ret = GetSmartKeyModel(lable);
            if (ret != null)
            {
                var results = SearchPredictions(lable);
                if (results != null)
                {
                    SKRect skRect = SKRectGrid(col, row, selectCol, selectRow);
                    var ps = results.FindAll(p => p.Label.Name.Equals(ret.Label));
                    if (ps != null)
                    {
                        var target = ps.Find(p => skRect.Contains(p.Rectangle));
                        if (target != null)
                        {
                            int rx = GameHotkeyConstant.SwitchImageToMobileLocation(_controlMode.MobileWidth, _controlMode.ScreenInfoHandleTools.MirrorW, (int)target.Rectangle.MidX);
                            int ry = GameHotkeyConstant.SwitchImageToMobileLocation(_controlMode.MobileHeight, _controlMode.ScreenInfoHandleTools.MirrorH, (int)target.Rectangle.MidY);
                            return new Point(rx, ry);
                        }
                    }
                }
            }
            return Point.Empty;
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData(bool isUseGpu)
        {
            if (File.Exists(_modPath) && File.Exists(_cfgPath))
            {
                try
                {
                    var text = File.ReadAllText(_cfgPath);
                    if (string.IsNullOrEmpty(text))
                    {
                        Log.SystemWarning("", GetType().Name, "", "mod config data is empty...");
                        // Returns without touching the fields, so whatever state was there before
                        // this call stays.
                        return;
                    }
                    _dataCache = JsonConvert.DeserializeObject<ConcurrentDictionary<string, List<SmartKeyModel>>>(text);
                    if (_dataCache != null)
                    {
                        _yolov5 = new Yolov5Controller(_modPath, isUseGpu);
                        _yolov5.SetupLabels(GetAllLableArry());
                    }
                }
                catch (Exception e)
                {
                    Log.SystemErr("", GetType().Name, "", "load smart key error not suppost..." + e.Message);
                    Log.SystemErr("", GetType().Name, "", "load smart key error not suppost..." + e.StackTrace);
                }
            }
            else
            {
                Log.SystemWarning("", GetType().Name, "", "mod and config not exists...");
            }
        }

        /// <summary>
        /// Releases the model and empties the cache; lookups after this find no package key.
        /// </summary>
        public void Dispose()
        {
            _yolov5?.Dispose();
            _dataCache?.Clear();
        }
    }
}
