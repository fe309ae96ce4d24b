/*
 * Rebuilds saved hotkey widgets on HotKeySetPanel and runs the checks around saving them. Each
 * loader reads one entry of StorageFileHotkeys: a Base64 string that is decompressed to a JSON
 * list of data models. For each model it takes a widget from GameHotKeyCachePools, binds the model
 * to its view model, and turns the model's fractional ViewRect into a pixel rectangle for
 * addWidgetOnPanel. All loaders share the storageFilePanelW/storageFilePanelH fields and swap them
 * so their orientation matches the panel's. On the save side, toolForSaveAll refuses to save
 * without membership and may first ask for a script name, while checkIllegalData and
 * checkSavedFileNameIsValid are the guards used before writing.
 */
using HandyControl.Controls;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.TextFormatting;
using EvlaZo.Common;
using EvlaZo.Control.GameHotKey;
using EvlaZo.Control.GameHotKey.Widget;
using EvlaZo.GameHotKey.Manager;
using EvlaZo.GameHotKey.Tools;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.Helper;
using EvlaZo.ViewModel.Public;

namespace EvlaZo
{
    /// <summary>
    /// GameHotKeyDragDlg.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyDragDlg : System.Windows.Window
    {
        /// <summary>
        /// Loads the "SLIDE_ATTACK" entry; with no entry, a non-string value or an empty list,
        /// nothing is added to the panel.
        /// </summary>
        private void LoadSlideAttackHotKeyUI()
        {
            if (StorageFileHotkeys.ContainsKey("SLIDE_ATTACK"))
            {
                var value = StorageFileHotkeys["SLIDE_ATTACK"];

                if (value is string mStr)
                {
                    // No try block here, so a value that is not valid Base64 throws
                    // FormatException out of this method.
                    byte[] compressedData = Convert.FromBase64String(mStr);
                    // 解压缩字节数组
                    var json = HotKeyDataCompressTools.DecompressString(compressedData);

                    // Panel size is truncated to int, so the fractional ViewRect values below
                    // scale against whole pixels.
                    int w1 = (int)this.HotKeySetPanel.Width;
                    int h1 = (int)this.HotKeySetPanel.Height;

                    int sw2 = (int)this.HotKeySetPanel.Width;
                    int sh2 = (int)this.HotKeySetPanel.Height;

                    // curMinForVRatio is the shorter panel side, e.g. 1280×720 gives 720; it is
                    // passed to RefreshMaxSize to cap widget size.
                    int curMinForVRatio = sw2;
                    if (sw2 > sh2)
                        curMinForVRatio = sh2;

                    // Swaps the saved panel dimensions so they are landscape when the current
                    // panel is landscape and portrait otherwise; the swapped values stay in the
                    // fields, so a second call finds them already matching and leaves them alone.
                    if (w1 > h1)
                    {
                        if (storageFilePanelW < storageFilePanelH)
                        {
                            var tempVal = storageFilePanelW;
                            storageFilePanelW = storageFilePanelH;
                            storageFilePanelH = tempVal;
                        }
                    }
                    else
                    {
                        if (storageFilePanelW > storageFilePanelH)
                        {
                            var tempVal = storageFilePanelW;
                            storageFilePanelW = storageFilePanelH;
                            storageFilePanelH = tempVal;
                        }
                    }

                    // A JSON body of "null" yields a null list, which is skipped like an empty
                    // one.
                    var list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SlideAttackDataModel>>(json);
                    if (list != null && list.Count > 0)
                    {
                        foreach (var item in list)
                        {
                            // A widget is drawn from the pool for every item; if its DataContext
                            // is not the expected view model, that item is not placed.
                            var canvas = GameHotKeyCachePools.GetFromCachePool<Control.GameHotKey.Widget.GameHotKeyForSlideAttack>("SLIDE_ATTACK");
                            if (canvas.DataContext != null && canvas.DataContext is GameHotKeyForSlideAttackViewModel viewModel)
                            {
                                // The dialog and data model are set on the view model before the
                                // size cap and sync flag, so the widget is bound when it is sized.
                                viewModel.HotKeySetDlg = this;
                                viewModel.DataModel = item;
                                canvas.RefreshMaxSize(curMinForVRatio);
                                canvas.IsSync = item.IsSyncFlag;

                                // ViewRect holds fractions of the panel. With a 1280×720 panel and
                                // ViewRect (0.5, 0.5, 0.1, 0.2) this gives x 640, y 360, width
                                // 128, height 144, and a centre of (704, 432).
                                double x2 = w1 * item.ViewRect.X;
                                double y2 = h1 * item.ViewRect.Y;
                                double width2 = w1 * (item.ViewRect.Width);
                                double height2 = h1 * (item.ViewRect.Height);
                                var px = x2 + width2 / 2;
                                var py = y2 + height2 / 2;
                                // If either side is under 100 px, both become 100, so a 64×300
                                // rectangle turns into 100×100.
                                if (width2 < 100 || height2 < 100)
                                {
                                    width2 = 100;
                                    height2 = 100;
                                }
                                // The widget is made square using the height, so 128×144 becomes
                                // 144×144.
                                if (width2 != height2)
                                    width2 = height2;
                                // Recentres on the original centre, e.g. (704, 432) with side 144
                                // gives x 632, y 360.
                                x2 = px - width2 / 2;
                                y2 = py - height2 / 2;
                                Rect r2 = new Rect(x2, y2, width2, height2);

                                // Copies the five saved key labels onto the widget before it goes
                                // on the panel.
                                canvas.SetTopText(item.TopKey);
                                canvas.SetBottomText(item.BottomKey);
                                canvas.SetLeftText(item.LeftKey);
                                canvas.SetRightText(item.RightKey);
                                canvas.SetCenterText(item.CenterKey);
                                addWidgetOnPanel(canvas, r2);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads "PINCH_ZOOM" widgets by the same decode, orientation swap, scaling and squaring
        /// steps as the slide-attack loader.
        /// </summary>
        private void LoadPinchZoomHotKeyUI()
        {
            if (StorageFileHotkeys.ContainsKey("PINCH_ZOOM"))
            {
                var value = StorageFileHotkeys["PINCH_ZOOM"];

                if (value is string mStr)
                {
                    byte[] compressedData = Convert.FromBase64String(mStr);
                    // 解压缩字节数组
                    var json = HotKeyDataCompressTools.DecompressString(compressedData);

                    int w1 = (int)this.HotKeySetPanel.Width;
                    int h1 = (int)this.HotKeySetPanel.Height;

                    int sw2 = (int)this.HotKeySetPanel.Width;
                    int sh2 = (int)this.HotKeySetPanel.Height;

                    int curMinForVRatio = sw2;
                    if (sw2 > sh2)
                        curMinForVRatio = sh2;

                    if (w1 > h1)
                    {
                        if (storageFilePanelW < storageFilePanelH)
                        {
                            var tempVal = storageFilePanelW;
                            storageFilePanelW = storageFilePanelH;
                            storageFilePanelH = tempVal;
                        }
                    }
                    else
                    {
                        if (storageFilePanelW > storageFilePanelH)
                        {
                            var tempVal = storageFilePanelW;
                            storageFilePanelW = storageFilePanelH;
                            storageFilePanelH = tempVal;
                        }
                    }

                    var list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PinchZoomDataModel>>(json);
                    if (list != null && list.Count > 0)
                    {
                        foreach (var item in list)
                        {
                            // Items whose pooled widget does not carry a
                            // GameHotKeyForPinchZoomViewModel are skipped.
                            var canvas = GameHotKeyCachePools.GetFromCachePool<Control.GameHotKey.Widget.GameHotKeyForPinchZoom>("PINCH_ZOOM");
                            if (canvas.DataContext != null && canvas.DataContext is GameHotKeyForPinchZoomViewModel viewModel)
                            {
                                viewModel.HotKeySetDlg = this;
                                viewModel.DataModel = item;
                                canvas.RefreshMaxSize(curMinForVRatio);
                                canvas.IsSync = item.IsSyncFlag;

                                // Same fractional-to-pixel conversion, 100 px minimum and
                                // square-by-height rule as above.
                                double x2 = w1 * item.ViewRect.X;
                                double y2 = h1 * item.ViewRect.Y;
                                double width2 = w1 * (item.ViewRect.Width);
                                double height2 = h1 * (item.ViewRect.Height);
                                var px = x2 + width2 / 2;
                                var py = y2 + height2 / 2;
                                if (width2 < 100 || height2 < 100)
                                {
                                    width2 = 100;
                                    height2 = 100;
                                }
                                if (width2 != height2)
                                    width2 = height2;
                                x2 = px - width2 / 2;
                                y2 = py - height2 / 2;
                                Rect r2 = new Rect(x2, y2, width2, height2);

                                // Only the zoom-out and zoom-in key labels differ from the other
                                // loaders.
                                canvas.SetZoomMinKey(item.ZoomMinKey);
                                canvas.SetZoomMaxKey(item.ZoomMaxKey);
                                addWidgetOnPanel(canvas, r2);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads "ROULETTE_SELECTION" widgets with the same decode, swap, scaling and squaring
        /// steps; an invalid Base64 value throws out of the method.
        /// </summary>
        private void LoadRouletteSelectionHotKeyUI()
        {
            if (StorageFileHotkeys.ContainsKey("ROULETTE_SELECTION"))
            {
                var value = StorageFileHotkeys["ROULETTE_SELECTION"];

                if (value is string mStr)
                {
                    byte[] compressedData = Convert.FromBase64String(mStr);
                    // 解压缩字节数组
                    var json = HotKeyDataCompressTools.DecompressString(compressedData);

                    int w1 = (int)this.HotKeySetPanel.Width;
                    int h1 = (int)this.HotKeySetPanel.Height;

                    int sw2 = (int)this.HotKeySetPanel.Width;
                    int sh2 = (int)this.HotKeySetPanel.Height;

                    int curMinForVRatio = sw2;
                    if (sw2 > sh2)
                        curMinForVRatio = sh2;

                    if (w1 > h1)
                    {
                        if (storageFilePanelW < storageFilePanelH)
                        {
                            var tempVal = storageFilePanelW;
                            storageFilePanelW = storageFilePanelH;
                            storageFilePanelH = tempVal;
                        }
                    }
                    else
                    {
                        if (storageFilePanelW > storageFilePanelH)
                        {
                            var tempVal = storageFilePanelW;
                            storageFilePanelW = storageFilePanelH;
                            storageFilePanelH = tempVal;
                        }
                    }

                    var list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<RouletteSelectionDataModel>>(json);
                    if (list != null && list.Count > 0)
                    {
                        foreach (var item in list)
                        {
                            // Items whose pooled widget does not carry a
                            // GameHotKeyForRouletteSelectionViewModel are skipped.
                            var canvas = GameHotKeyCachePools.GetFromCachePool<Control.GameHotKey.Widget.GameHotKeyForRouletteSelection>("ROULETTE_SELECTION");
                            if (canvas.DataContext != null && canvas.DataContext is GameHotKeyForRouletteSelectionViewModel viewModel)
                            {
                                viewModel.HotKeySetDlg = this;
                                viewModel.DataModel = item;
                                canvas.RefreshMaxSize(curMinForVRatio);
                                canvas.IsSync = item.IsSyncFlag;

                                double x2 = w1 * item.ViewRect.X;
                                double y2 = h1 * item.ViewRect.Y;
                                double width2 = w1 * (item.ViewRect.Width);
                                double height2 = h1 * (item.ViewRect.Height);
                                var px = x2 + width2 / 2;
                                var py = y2 + height2 / 2;
                                if (width2 < 100 || height2 < 100)
                                {
                                    width2 = 100;
                                    height2 = 100;
                                }
                                if (width2 != height2)
                                    width2 = height2;
                                x2 = px - width2 / 2;
                                y2 = py - height2 / 2;
                                Rect r2 = new Rect(x2, y2, width2, height2);

                                // The roulette widget carries a single key label.
                                canvas.SetHotKey(item.HotKey);
                                addWidgetOnPanel(canvas, r2);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads "SMART_CASTING" widgets, using the Safe decode helpers and a catch-all so bad data
        /// does not throw out of the method.
        /// </summary>
        private void LoadSmartCastingHotKeyUI()
        {
            if (StorageFileHotkeys.ContainsKey("SMART_CASTING"))
            {
                // Any exception inside this block is caught and ignored, which ends loading of the
                // remaining smart-cast items with nothing logged or shown.
                try
                {
                    var value = StorageFileHotkeys["SMART_CASTING"];
                    if (value is string mStr)
                    {
                        // A null result means the stored string could not be decoded; the reset
                        // tip is shown and nothing is loaded.
                        var raw = EvlaZo.GameHotKey.Tools.HotKeyDataCompressTools.SafeFromBase64String(mStr);
                        if (raw == null)
                        {
                            ShowSmartCastResetTip();
                            return;
                        }
                        var json = HotKeyDataCompressTools.DecompressString(raw);
                        int w1 = (int)this.HotKeySetPanel.Width;
                        int h1 = (int)this.HotKeySetPanel.Height;
                        // sw2 and sh2 are read but no size cap is computed here, unlike the other
                        // loaders.
                        int sw2 = (int)this.HotKeySetPanel.Width;
                        int sh2 = (int)this.HotKeySetPanel.Height;
                        if (w1 > h1)
                        {
                            if (storageFilePanelW < storageFilePanelH)
                            {
                                var tempVal = storageFilePanelW;
                                storageFilePanelW = storageFilePanelH;
                                storageFilePanelH = tempVal;
                            }
                        }
                        else
                        {
                            if (storageFilePanelW > storageFilePanelH)
                            {
                                var tempVal = storageFilePanelW;
                                storageFilePanelW = storageFilePanelH;
                                storageFilePanelH = tempVal;
                            }
                        }

                        // SafeFromJsonString replaces the direct Newtonsoft call; a null or empty
                        // list adds nothing.
                        var list = EvlaZo.GameHotKey.Tools.HotKeyDataCompressTools.SafeFromJsonString<List<SmartCastDataModel>>(json);
                        if (list != null && list.Count > 0)
                        {
                            foreach (var item in list)
                            {
                                var canvas = GameHotKeyCachePools.GetFromCachePool<EvlaZo.GameHotKey.Widget.GameHotKeyForSmartCasting>("SMART_CASTING");
                                if (canvas.DataContext != null && canvas.DataContext is GameHotKeyForSmartCastViewModel viewModel)
                                {
                                    viewModel.HotKeySetDlg = this;
                                    viewModel.SmartCastDataModel = item;
                                    // DefualtAdjData is taken from the item before the global
                                    // override below, so it keeps the item's own adjustment data.
                                    viewModel.DefualtAdjData = item.SmartCastAdjData;
                                    // With global settings on, the adjustment data assigned
                                    // through SmartCastDataModel is replaced by the shared
                                    // GlobalSmartCastAdjDataModel.
                                    if (item.IsOpenGlobalSettings)
                                    {
                                        viewModel.SmartCastDataModel.SmartCastAdjData = GlobalSmartCastAdjDataModel;
                                    }
                                    canvas.IsSync = item.IsSyncFlag;

                                    // A HotKey of -1 selects the string form HotKeyStr; any other
                                    // value uses the numeric key.
                                    if (item.HotKey == -1)
                                        canvas.SetHotKey(item.HotKeyStr);
                                    else
                                        canvas.SetHotKey(item.HotKey);
                                    // The hotkey is set before sizing because the width comes from
                                    // the widget's rendered input text, not from ViewRect.
                                    double x2 = w1 * item.ViewRect.X;
                                    double y2 = h1 * item.ViewRect.Y;
                                    double width2 = canvas.GetInputTextWidthUI();
                                    // Height still comes from ViewRect; there is no 100 px minimum
                                    // and no squaring for smart-cast widgets.
                                    double height2 = h1 * (item.ViewRect.Height);
                                    var px = x2 + width2 / 2;
                                    var py = y2 + height2 / 2;
                                    // Width and height are unchanged since px and py were taken,
                                    // so recentring gives back the same x2 and y2.
                                    x2 = px - width2 / 2;
                                    y2 = py - height2 / 2;
                                    Rect r2 = new Rect(x2, y2, width2, height2);
                                    addWidgetOnPanel(canvas, r2);
                                }

                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Scales a size by the ratio current/saved, rounded to 4 decimals. For example, saved
        /// 1920, current 1280, value 300 gives scale = 0.6667 and 300 × 0.6667 = 200.01, which becomes
        /// 200. As a side effect it stores scale in widgetScale.
        /// </summary>
        private int doAdaptiveSize(int savedSize, int curSize, int value)
        {
            // With savedSize 0 the value is returned unscaled and widgetScale keeps its previous
            // value.
            var finalResult = value;
            if (savedSize != 0)
            {
                var decSavedSize = Convert.ToDecimal(savedSize);
                var decCurSize = Convert.ToDecimal(curSize);
                // Decimal arithmetic keeps the four-digit scale exact, e.g. 1280/1920 rounds to
                // exactly 0.6667.
                var scale = Math.Round(decCurSize / decSavedSize, 4);
                var decValue = Convert.ToDecimal(value);
                // Math.Round on decimal rounds halves to even, so 200.5 becomes 200 and 201.5
                // becomes 202; a result outside the int range makes the cast throw
                // OverflowException.
                finalResult = (int)Math.Round(scale * decValue);
                // widgetScale is written on every successful scaling, so after several calls it
                // holds the last ratio computed.
                widgetScale = (double)scale;
            }
            return finalResult;
        }

        /// <summary>
        /// Only writes a warning log holding StorageImgs.ToString(); it removes nothing itself.
        /// </summary>
        public void toolForClear()
        {
            Log.SystemWarning(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", $"Game hotkey setting - remove all hotkeys on widget：" + StorageImgs?.ToString());
        }

        /// <summary>
        /// Entry point for saving all hotkeys; isClose is passed through to doHandlerForSave.
        /// </summary>
        public void toolForSaveAll(bool isClose)
        {
            Log.SystemInfo(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", $"toolForSaveAll - isClose={{{isClose.ToString()}}}, isOfficialKey={{{this.OfficialKey.ToString()}}}, isPrivateKey={{{this.PrivateKey.ToString()}}}, currentKeyMode={{{getMainForm().MobileSettingValue.getGameKeyMode().ToString()}}}.");
            // 不是会员则无法保存
            if (VipUse && !AppCenterConstant.checkIsVip(this))
            {
                Log.SystemWarning(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", $"toolForSaveAll - Illegal operation cannot be saved.");
                return;
            }

            // Official and private key sets go through a naming dialog; other sets save at once.
            if (this.OfficialKey || this.PrivateKey)
            {
                bool isUpdateScript = false;

                GameHotKey.GamehotkeySetSaveTip saveTipWnd = new GameHotKey.GamehotkeySetSaveTip(this);
                // The save runs only when the dialog's OK button is clicked, so this handler is
                // attached before the dialog is shown.
                saveTipWnd.okBtn.AddHandler(Button.ClickEvent, new RoutedEventHandler((object sender, RoutedEventArgs e) =>
                {
                    this.newScriptDescription = saveTipWnd.inputField.Text;
                    // NeedNew is cleared and a new SavedFileName is set before doHandlerForSave,
                    // so each confirmed save gets its own name.
                    NeedNew = false;
                    // The format runs from the four-digit year down to ten-thousandths of a
                    // second, giving an 18-digit name.
                    SavedFileName = System.DateTime.Now.ToString("yyyyMMddHHmmssffff");
                    var result = doHandlerForSave(isClose, true);
                    // ScriptDescription takes the typed name only when the save reports success;
                    // on failure the old name is kept.
                    if (result)
                    {
                        Log.SystemInfo(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", $"toolForSaveAll - modify the hotkey name from {{ {ScriptDescription} }} to {{ {this.newScriptDescription} }}.");
                        ScriptDescription = this.newScriptDescription;
                    }
                }));

                // An empty description gets a localized default name; isPrivateKey is checked
                // first, so it wins when both flags are set.
                if (StringHelper.IsNullOrEmpty(ScriptDescription))
                {
                    if (isPrivateKey)
                    {
                        ScriptDescription = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.private.defname");
                    }
                    else if (isOfficialKey)
                    {
                        ScriptDescription = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.official.defname");
                    }
                }
                // isUpdateScript is always false on this path.
                saveTipWnd.ShowWnd(isOfficialKey, isPrivateKey, ScriptDescription, isUpdateScript);
            }
            else
            {
                // The direct save reuses the current SavedFileName and ignores the result.
                doHandlerForSave(isClose, true);
            }

        }

        /// <summary>
        /// Returns true only when the number of children on HotKeySetPanel equals the number of
        /// widgets listed in StorageImgs.
        /// </summary>
        private bool checkIllegalData()
        {
            try
            {
                // Range, anchor, line and walk overlays are taken off the panel first so that only
                // hotkey widgets are counted; they stay removed after the call.
                if (HotKeySetPanel.Children.Contains(this.PART_SmartCastHotKeyRange)) { HotKeySetPanel.Children.Remove(this.PART_SmartCastHotKeyRange); }
                if (HotKeySetPanel.Children.Contains(this.PART_SmartCastSkillRange)) { HotKeySetPanel.Children.Remove(this.PART_SmartCastSkillRange); }
                if (HotKeySetPanel.Children.Contains(this.PART_DirectionPressRange)) { HotKeySetPanel.Children.Remove(this.PART_DirectionPressRange); }
                if (HotKeySetPanel.Children.Contains(this.PART_DirectionMoveRange)) { HotKeySetPanel.Children.Remove(this.PART_DirectionMoveRange); }
                if (HotKeySetPanel.Children.Contains(this.PART_AimAnchor)) { HotKeySetPanel.Children.Remove(this.PART_AimAnchor); }
                if (HotKeySetPanel.Children.Contains(this.PART_AppandEllipse)) { HotKeySetPanel.Children.Remove(this.PART_AppandEllipse); }
                if (HotKeySetPanel.Children.Contains(this.PART_TargetRandomRange)) { HotKeySetPanel.Children.Remove(this.PART_TargetRandomRange); }
                if (HotKeySetPanel.Children.Contains(this.PART_VerLine)) { HotKeySetPanel.Children.Remove(this.PART_VerLine); }
                if (HotKeySetPanel.Children.Contains(this.PART_HorLine)) { HotKeySetPanel.Children.Remove(this.PART_HorLine); }
                if (HotKeySetPanel.Children.Contains(this.PART_WalkRanger)) { HotKeySetPanel.Children.Remove(this.PART_WalkRanger); }

                // Counted after the removals above; doing it earlier would count the overlays as
                // well.
                int curCount = HotKeySetPanel.Children.Count;

                int savedCount = 0;
                // A null or empty StorageImgs gives savedCount 0, so the check passes only on a
                // panel with no widgets.
                if (StorageImgs != null && StorageImgs.Count > 0)
                {
                    // Counts are summed over every key, e.g. lists of 3 and 2 widgets give 5; a
                    // null list throws and ends in the catch below.
                    foreach (KeyValuePair<string, List<GameHotKeyGridWidget>> kv in StorageImgs)
                    {
                        savedCount += kv.Value.Count;
                    }
                }

                Log.SystemInfo(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", $"checkIllegalData - savedCount={{{savedCount.ToString()}}}, cmpCount={{{curCount.ToString()}}}.");
                // Any mismatch, e.g. 6 widgets on the panel against 5 stored, returns false.
                if (curCount == savedCount)
                    return true;
            }
            catch (Exception ex)
            {
                Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", $"checkIllegalData err.  " + ex.ToString());
            }
            // Reached on a mismatch or after an exception, which is logged as an error.
            return false;

        }

        /// <summary>
        /// A null or empty SavedFileName is logged as an error and rejected; any other string is
        /// accepted.
        /// </summary>
        private bool checkSavedFileNameIsValid()
        {
            if (string.IsNullOrEmpty(SavedFileName))
            {
                Log.SystemErr(DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, GetType().Name, "", $"checkSavedFileNameIsValid - FileName invalid. SavedFileName={{{SavedFileName}}}");
                return false;
            }
            return true;
        }
    }
}
