/*
 * Holds the hot-key editor's closing logic, a registry that links key texts to the input widgets
 * using them, and a check of whether placed widgets have their keys filled in. Closing starts in
 * toolForClose, which either closes at once or shows a save prompt whose buttons lead to a full
 * save or to directClose. directClose releases screenshot and view-model state, then hands hiding
 * the window and restoring the main window to a background thread that marshals back onto the
 * dispatcher. InputTextMap is filled by setInputText and read by isExistText and
 * getInputTextWidget, while checkAllInputTextEmpty walks StorageImgs by toolbox type, paints empty
 * inputs red and returns per-kind flags. Three helpers scale panel coordinates to screen
 * resolution and format them as comma-separated records.
 */
using OpenCvSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using EvlaZo.GameHotKey.Widget.KeysList;
using EvlaZo.Helper;
using EvlaZo.ViewModel;
using System.Windows.Media.Effects;
using HandyControl.Controls;
using static EvlaZo.Common.GameHotkeyConstant;
using static System.Net.WebRequestMethods;
using Point = System.Windows.Point;
using EvlaZo.Control.GameHotKey.Widget;
using System.Windows.Shell;
using static System.Net.Mime.MediaTypeNames;
using System.Reflection.Emit;
using System.Windows.Media.Animation;
using System.Threading.Channels;
using System.Runtime.Caching;
using Microsoft.Win32;

namespace EvlaZo
{
    /// <summary>
    /// GameHotKeyDragDlg.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyDragDlg : System.Windows.Window
    {
        #region 客户端没有用到的方法

        /// <summary>
        /// Builds one semicolon-terminated record "fx,fy,pX,pY,pW,pH;". r is shifted by (chx, chy),
        /// and its X and Y are scaled from panel space to screen resolution; p is written unscaled.
        /// Rect is a struct, so the shift on r changes only this local copy and never the caller's
        /// value.
        /// </summary>
        private string getBoundsStr(System.Windows.Rect r, System.Windows.Rect p, double chx, double chy)
        {
            r.X = r.X + chx;
            r.Y = r.Y + chy;
            // Decimal keeps the ratio math exact apart from the explicit rounding steps. A zero
            // panel width or height makes the decimal division below throw DivideByZeroException.
            decimal w = Convert.ToDecimal(screenResolutionW);
            decimal h = Convert.ToDecimal(screenResolutionH);
            decimal hotw = Convert.ToDecimal(HotKeySetPanel.Width);
            decimal hoth = Convert.ToDecimal(HotKeySetPanel.Height);

            // The ratio is rounded to four places before use. For example, 1920 / 1366 = 1.40556…
            // becomes 1.4056, so an X of 500 scales to 702.8 and rounds to 703.
            decimal chw = Math.Round((w / hotw), 4);
            decimal chh = Math.Round((h / hoth), 4);

            decimal rx = Convert.ToDecimal(r.X);
            decimal ry = Convert.ToDecimal(r.Y);
            // Math.Round on decimal uses banker's rounding by default, so a midpoint such as 2.5
            // becomes 2 and 3.5 becomes 4 before the int cast.
            int fx = (int)(Math.Round(chw * rx));
            int fy = (int)(Math.Round(chh * ry));
            // Fields are joined in the order scaled X, scaled Y, then p's X, Y, Width and Height.
            // The closing semicolon lets several records be concatenated into one string and still
            // be told apart.
            return fx.ToString() + "," + fy.ToString() + "," + p.X.ToString() + "," + p.Y.ToString() + "," + p.Width.ToString() + "," + p.Height.ToString() + ";";
        }

        /// <summary>
        /// Uses the same shift, four-place ratio and banker's rounding as getBoundsStr, but the
        /// record ends with a comma instead of a semicolon so more fields can follow in the same
        /// record.
        /// </summary>
        private string getBoundsStrNotEnd(System.Windows.Rect r, System.Windows.Rect p, double chx, double chy)
        {

            r.X = r.X + chx;
            r.Y = r.Y + chy;
            decimal w = Convert.ToDecimal(screenResolutionW);
            decimal h = Convert.ToDecimal(screenResolutionH);
            decimal hotw = Convert.ToDecimal(HotKeySetPanel.Width);
            decimal hoth = Convert.ToDecimal(HotKeySetPanel.Height);

            decimal chw = Math.Round((w / hotw), 4);
            decimal chh = Math.Round((h / hoth), 4);

            decimal rx = Convert.ToDecimal(r.X);
            decimal ry = Convert.ToDecimal(r.Y);
            int fx = (int)(Math.Round(chw * rx));
            int fy = (int)(Math.Round(chh * ry));
            // The trailing comma leaves the record open. A caller appending "a,b;" gets
            // "fx,fy,pX,pY,pW,pH,a,b;" as one record.
            return fx.ToString() + "," + fy.ToString() + "," + p.X.ToString() + "," + p.Y.ToString() + "," + p.Width.ToString() + "," + p.Height.ToString() + ",";
        }

        /// <summary>
        /// Variant of getBoundsStr that adds offsets after scaling. With a ratio of 2 and r.X + chx
        /// = 110, fx is 220, and an xAdd of 15 then gives 235.
        /// </summary>
        private string getBoundsStrForCenter(System.Windows.Rect r, System.Windows.Rect p, double chx, double chy, double xAdd, double yAdd)
        {
            r.X = r.X + chx;
            r.Y = r.Y + chy;
            decimal w = Convert.ToDecimal(screenResolutionW);
            decimal h = Convert.ToDecimal(screenResolutionH);
            decimal hotw = Convert.ToDecimal(HotKeySetPanel.Width);
            decimal hoth = Convert.ToDecimal(HotKeySetPanel.Height);

            decimal chw = Math.Round((w / hotw), 4);
            decimal chh = Math.Round((h / hoth), 4);

            decimal rx = Convert.ToDecimal(r.X);
            decimal ry = Convert.ToDecimal(r.Y);
            int fx = (int)(Math.Round(chw * rx));
            int fy = (int)(Math.Round(chh * ry));

            // The offsets are added after scaling, so they act in screen pixels rather than panel
            // units. The int cast truncates toward zero, so an offset of 3.7 adds 3 and -3.7 adds
            // -3.
            fx = fx + (int)xAdd;
            fy = fy + (int)yAdd;

            return fx.ToString() + "," + fy.ToString() + "," + p.X.ToString() + "," + p.Y.ToString() + "," + p.Width.ToString() + "," + p.Height.ToString() + ";";
        }

        #endregion  客户端没有用到的方法

        #region 关闭按钮事件

        /// <summary>
        /// Entry point of the close button. It closes directly when nothing has changed or a forced
        /// close was requested. Otherwise, if StorageImgs exists, it asks whether to save. When
        /// state has changed and StorageImgs is null, neither branch runs and the window stays
        /// open.
        /// </summary>
        public void toolForClose()
        {
            // NeedForceClose is read and then cleared right away, so a forced close applies to
            // this one call only and the next close is checked normally.
            bool temChange = !this.isStateChanged || NeedForceClose;//直接关闭
            NeedForceClose = false;
            if (temChange)
            {
                // No prompt is shown on this path, so when NeedForceClose was set, unsaved edits
                // are dropped without asking.
                directClose();
            }
            else if (this.StorageImgs != null) //进行了保存动作 会生成StorageImgs或在打开时也会生成StorageImgs
            {
                //是否已保存 StorageImgs中的数据是否与StorageFileHotkeys中的一致
                if (this.closeToSaveTip != null)
                {
                    // Any earlier prompt is closed and dropped first, so at most one save prompt
                    // is open and the buttons of an old prompt cannot be clicked again.
                    this.closeToSaveTip.Close();
                    this.closeToSaveTip = null;
                }
                // A new KeyPopShow is built around this window with a localized tip text. Fresh
                // click handlers are attached to its buttons each time, so handlers never pile up
                // on one instance.
                this.closeToSaveTip = new EvlaZo.GameHotKey.Widget.KeysList.KeyPopShow(this, CommonHelper.GetLanguageStr("tg.macro.recoder.tip"));
                this.closeToSaveTip.ShowOkAndCancelBtn();
                // Topmost keeps the prompt above the editor and the main window while it waits for
                // a choice.
                this.closeToSaveTip.Topmost = true;
                this.closeToSaveTip.okBtn.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((sender, e) =>
                {
                    // OK runs toolForSaveAll with true. This method itself does not close the
                    // window on that path.
                    this.toolForSaveAll(true);
                }));
                this.closeToSaveTip.cancelBtn.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((sender, e) =>
                {
                    // Cancel drops the edits and goes through the same directClose path as an
                    // unchanged window.
                    this.directClose();
                }));
                this.closeToSaveTip.ShowNoModeWnd(CommonHelper.GetLanguageStr("tg.hotkey.warn.saved.modified"));
            }
        }

        /// <summary>
        /// Tears the editor down in a fixed order: guide and shortcut state first, then clearing
        /// and GC work, then rereading saved hot keys, then releasing screenshot and view-model
        /// resources, and last a delayed hand-back to the main window. It is called both for
        /// unchanged windows and when the user cancels the save prompt.
        /// </summary>
        public void directClose()
        {
            // A visible user guide is hidden first so it does not stay on screen after the editor
            // goes away.
            if (UserGuideController != null) UserGuideController.Hide();

            // Shortcut keys on the main form are registered again as the editor is left.
            this.getMainForm().ConnectMain.SettingsManager.RegisterShortCutKey(true);

            doClearWork();
            doCloseWork();

            // Saved hot keys are reread from SavedFileObject into StorageFileHotkeys. Key handling
            // on the game control mode is enabled only when at least one saved hot key exists.
            // With none, or with no SavedFileObject, it is left as it was.
            if (SavedFileObject != null)
            {
                StorageFileHotkeys = SavedFileObject.getAllHotkeys();
                if (StorageFileHotkeys.Count != 0)
                {
                    // getGameControlMode is called once for the null test and again to enable
                    // keys, so both calls must return the same mode object for the enable step to
                    // reach the checked instance.
                    if (this.DevicesMainWindow.getGameControlMode() != null)
                    {
                        this.DevicesMainWindow.getGameControlMode().setKeyEnabled(true);
                    }
                }
            }
            // The null-conditional call skips disposal when no screenshot exists. Setting the
            // field to null afterwards keeps a later close from disposing the same object twice.
            ScreenShotInfo?.Dispose();
            ScreenShotInfo = null;

            // Clearing the point text and both image sources drops the displayed references to the
            // last screenshot, so the next opening starts blank.
            _simpleFindColor_Points.Text = string.Empty;
            _screenShot.Source = null;
            _screenShotMask.Source = null;

            GameHotKeySelectVM?.Dispose();

            // The accumulated X and Y offsets are reset so a reopened editor does not carry on
            // from the previous session's totals.
            _accumulatedX = 0;
            _accumulatedY = 0;
            // The remaining UI work runs on a background thread that waits 100 ms and then
            // marshals onto the dispatcher. This method therefore returns before the window is
            // hidden.
            Thread temTh = new Thread(new ThreadStart(() =>
            {
                Thread.Sleep(100);
                // Dispatcher.Invoke is synchronous, so the GC.Collect below runs only after the
                // hide-and-restore work has finished on the UI thread.
                this.Dispatcher.Invoke(() =>
                {
                    // The window is hidden rather than closed. Then the main window is activated,
                    // its control keys are reloaded, resizing is allowed again, and the hot-key
                    // area layout and display mask are restored, in that order.
                    this.Hide();
                    this.DevicesMainWindow.Activate();
                    this.reloadControlKey();
                    this.DevicesMainWindow.ResizeMode = System.Windows.ResizeMode.CanResize;
                    this.DevicesMainWindow.ChangeGameHotKeyLocAndSize(false);
                    this.DevicesMainWindow.KeyMapDisplayMaskControl(true);
                    // If the DataContext is not a DevicesMainWindowViewModel, the cast gives null
                    // and the call throws. That and any failure inside ShowLockKeyTip are caught
                    // and logged, so the steps already done are not undone.
                    try
                    {
                        (this.DevicesMainWindow.DataContext as DevicesMainWindowViewModel).ShowLockKeyTip();
                    }
                    catch (Exception ex)
                    {
                        // The device serial is read through null-conditional chains, so a missing
                        // device model logs a null serial instead of raising a second exception.
                        Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "Show LockKeyTip error. " + ex.ToString());
                    }
                });

                GC.Collect();
            }));
            // As a background thread, it does not keep the process alive if the application exits
            // during the 100 ms wait.
            temTh.IsBackground = true;
            temTh.Start();
        }

        private void doCloseWork()
        {
            // Hands a labelled GC request to SysCleaner as the last step of the cleanup that
            // directClose runs before the delayed UI work.
            SysCleaner.StartGC("gamekey win close");
        }
        #endregion 关闭按钮事件

        #region 帮助按钮事件

        public void toolForHelp()
        {
        }
        #endregion 帮助按钮事件

        #region InputText 相关操作
        /// <summary>
        /// Reports whether a key text is already registered in InputTextMap. Null or empty text
        /// returns true, so callers treat blank text as already taken.
        /// </summary>
        public bool isExistText(string text)
        {
            if ((text != null) && (text != string.Empty))
            {
                return InputTextMap.ContainsKey(text);
            }
            return true;
        }

        /// <summary>
        /// Registers inputWidget under its key text. A new text gets a fresh one-element list. An
        /// existing text gets the widget appended unless it is already there, so one text can map
        /// to several widgets with no duplicates.
        /// </summary>
        public void setInputText(string text, EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget)
        {
            if ((inputWidget != null) && (text != null) && (text != string.Empty))
            {
                if (!InputTextMap.ContainsKey(text))
                {
                    List<PublicHotKeyForInputWidget> temList = new List<PublicHotKeyForInputWidget>();
                    temList.Add(inputWidget);
                    InputTextMap.Add(text, temList);
                }
                else
                {
                    // If the stored value is not a List of input widgets, the cast gives null and
                    // the widget is silently not added.
                    List<PublicHotKeyForInputWidget> temList = InputTextMap[text] as List<PublicHotKeyForInputWidget>;
                    if (temList != null && !temList.Contains(inputWidget))
                    {
                        temList.Add(inputWidget);
                        // temList is the same instance already stored under text, so this
                        // assignment leaves the entry as it was.
                        InputTextMap[text] = temList;
                    }
                }
            }
            else
            {
                // The same warning is logged whether the widget was null or the text was null or
                // empty.
                Log.SystemWarning(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "***set input text add faile***");
            }

        }


        /// <summary>
        /// Returns null and logs a warning when the text has no entry, or when its entry holds no
        /// input widget. Otherwise returns the first widget registered for the text.
        /// </summary>
        public EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget getInputTextWidget(string text)
        {
            if (InputTextMap.ContainsKey(text))
            {
                List<PublicHotKeyForInputWidget> temList = InputTextMap[text] as List<PublicHotKeyForInputWidget>;
                if (temList != null && temList.Count > 0 && temList[0] != null)
                {
                    // Only the first registered widget is returned, even when several widgets
                    // share the same text.
                    return temList[0];
                }
            }
            Log.SystemWarning(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, this.GetType().Name, "", "***get input text widget faile widget is null***");

            return null;
        }

        /// <summary>
        /// Collects every descendant of obj of type T, depth first. Each child is tested before its
        /// own subtree is searched, and obj itself is never included. For a Grid holding a Border
        /// that wraps TextBox A, followed by TextBox B, asking for TextBox yields A and then B.
        /// </summary>
        public List<T> GetChildObjects<T>(DependencyObject obj) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();

            // The bound i <= count - 1 is the same as i < count. A node with no children skips the
            // loop and returns an empty list. Only the built visual tree is searched, so elements
            // whose templates are not yet applied are not found.
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);
                if (child is T)
                {
                    childList.Add((T)child);
                }
                // Matching children are searched too, so nested matches inside a matching element
                // are also returned, after their parent.
                childList.AddRange(GetChildObjects<T>(child));
            }
            return childList;
        }

        /**
         * 检查是否有输入框是空的,返回false 未定义，返回true 有没填的
         * */
        public System.Collections.Generic.Dictionary<string, bool> checkAllInputTextEmpty()
        {
            // Each flag starts true and is set false once any widget of its kind is found with an
            // empty input, and the offending input is also painted red. A false value therefore
            // means "this kind has an unfilled key", and the painting is a side effect callers get
            // with the result.
            System.Collections.Generic.Dictionary<string, bool> temMap = new Dictionary<string, bool>();
            temMap.Add("isDirectionInput", true);
            temMap.Add("isAimInput", true);
            temMap.Add("isSlidePerspectiveInput", true);
            temMap.Add("isSlideInput", true);
            temMap.Add("isInput", true);
            temMap.Add("isContinuousClickInput", true);
            temMap.Add("isMouseRigthMoveInput", true);
            temMap.Add("isSmartCastingInput", true);
            temMap.Add("isMacroInput", true);
            temMap.Add("isCustomSlide", true);
            temMap.Add("isCancleSmartCastingInput", true);
            temMap.Add("isViewAngleInput", true);
            temMap.Add("isMouseIncremental", true);
            temMap.Add("isLeftMouseCont", true);
            temMap.Add("isSlideAttackInput", true);//是否有空的滑动攻击控件
            temMap.Add("isPinchZoomInput", true);
            temMap.Add("isRouletteSelectionInput", true);

            // With a null or empty StorageImgs, every flag is returned true. Each block below
            // looks up one toolbox type by key and checks each widget stored under it.
            if ((StorageImgs != null) && (StorageImgs.Count > 0))
            {
                if (StorageImgs.ContainsKey(EvlaZo.Common.GameHotkeyConstant.ToolboxType.DIRECTION.ToString()))
                {
                    // A stored value that is not a List of GameHotKeyGridWidget becomes null here
                    // and its block is skipped.
                    List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget> temList = StorageImgs[EvlaZo.Common.GameHotkeyConstant.ToolboxType.DIRECTION.ToString()] as List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>;
                    if ((temList != null) && (temList.Count > 0))
                    {
                        foreach (EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget temW in temList)
                        {
                            EvlaZo.GameHotKey.Widget.GameHotKeyForDirection temDir = temW as EvlaZo.GameHotKey.Widget.GameHotKeyForDirection;
                            // A direction widget counts as filled when any one of its four texts
                            // is non-empty. Only a widget with all four blank fails.
                            if ((temDir.getTopText() != null && temDir.getTopText() != string.Empty) || (temDir.getBottomText() != null && temDir.getBottomText() != string.Empty) || (temDir.getLeftText() != null && temDir.getLeftText() != string.Empty) || (temDir.getRightText() != null && temDir.getRightText() != string.Empty))
                            {

                            }
                            else
                            {
                                // This branch is reached only when all four texts are null or
                                // empty, so the first test below holds and the top input is the
                                // one painted red.
                                if (temMap.ContainsKey("isDirectionInput")) { temMap["isDirectionInput"] = false; };
                                if ((temDir.getTopText() == null) || (temDir.getTopText() == string.Empty))
                                {
                                    this.SetWidgetBackGroundImageRed(temDir.c_InputTop, "0");
                                }
                                else if ((temDir.getBottomText() == null) || (temDir.getBottomText() == string.Empty))
                                {
                                    this.SetWidgetBackGroundImageRed(temDir.c_InputBottom, "0");
                                }
                                else if ((temDir.getLeftText() == null) || (temDir.getLeftText() == string.Empty))
                                {
                                    this.SetWidgetBackGroundImageRed(temDir.c_InputLeft, "0");
                                }
                                else if ((temDir.getRightText() == null) || (temDir.getRightText() == string.Empty))
                                {
                                    this.SetWidgetBackGroundImageRed(temDir.c_InputRight, "0");
                                }
                            }
                        }
                    }
                }

                if (StorageImgs.ContainsKey(EvlaZo.Common.GameHotkeyConstant.ToolboxType.SLIDE_PERSPECTIVEL.ToString()))
                {
                    List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget> temList = StorageImgs[EvlaZo.Common.GameHotkeyConstant.ToolboxType.SLIDE_PERSPECTIVEL.ToString()] as List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>;
                    if ((temList != null) && (temList.Count > 0))
                    {
                        foreach (EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget temW in temList)
                        {
                            EvlaZo.GameHotKey.Widget.GameHotKeyForViewSlide temDir = temW as EvlaZo.GameHotKey.Widget.GameHotKeyForViewSlide;
                            // View-slide widgets follow the same any-of-four rule as direction
                            // widgets under the isSlidePerspectiveInput flag, marking the top
                            // input when they fail.
                            if ((temDir.getTopText() != null && temDir.getTopText() != string.Empty) || (temDir.getBottomText() != null && temDir.getBottomText() != string.Empty) || (temDir.getLeftText() != null && temDir.getLeftText() != string.Empty) || (temDir.getRightText() != null && temDir.getRightText() != string.Empty))
                            {

                            }
                            else
                            {
                                if (temMap.ContainsKey("isSlidePerspectiveInput")) { temMap["isSlidePerspectiveInput"] = false; };
                                if ((temDir.getTopText() == null) || (temDir.getTopText() == string.Empty))
                                {
                                    this.SetWidgetBackGroundImageRed(temDir.c_InputTop, "0");
                                }
                                else if ((temDir.getBottomText() == null) || (temDir.getBottomText() == string.Empty))
                                {
                                    this.SetWidgetBackGroundImageRed(temDir.c_InputBottom, "0");
                                }
                                else if ((temDir.getLeftText() == null) || (temDir.getLeftText() == string.Empty))
                                {
                                    this.SetWidgetBackGroundImageRed(temDir.c_InputLeft, "0");
                                }
                                else if ((temDir.getRightText() == null) || (temDir.getRightText() == string.Empty))
                                {
                                    this.SetWidgetBackGroundImageRed(temDir.c_InputRight, "0");
                                }
                            }
                        }
                    }
                }

                if (StorageImgs.ContainsKey(EvlaZo.Common.GameHotkeyConstant.ToolboxType.SLIDE.ToString()))
                {
                    List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget> temList = StorageImgs[EvlaZo.Common.GameHotkeyConstant.ToolboxType.SLIDE.ToString()] as List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>;
                    if ((temList != null) && (temList.Count > 0))
                    {
                        foreach (EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget temW in temList)
                        {
                            EvlaZo.GameHotKey.Widget.GameHotKeyForFourViewSlide temDir = temW as EvlaZo.GameHotKey.Widget.GameHotKeyForFourViewSlide;
                            // Four-way slide widgets use the same any-of-four rule under the
                            // isSlideInput flag.
                            if ((temDir.getTopText() != null && temDir.getTopText() != string.Empty) || (temDir.getBottomText() != null && temDir.getBottomText() != string.Empty) || (temDir.getLeftText() != null && temDir.getLeftText() != string.Empty) || (temDir.getRightText() != null && temDir.getRightText() != string.Empty))
                            {

                            }
                            else
                            {
                                if (temMap.ContainsKey("isSlideInput")) { temMap["isSlideInput"] = false; };
                                if ((temDir.getTopText() == null) || (temDir.getTopText() == string.Empty))
                                {
                                    this.SetWidgetBackGroundImageRed(temDir.c_InputTop, "0");
                                }
                                else if ((temDir.getBottomText() == null) || (temDir.getBottomText() == string.Empty))
                                {
                                    this.SetWidgetBackGroundImageRed(temDir.c_InputBottom, "0");
                                }
                                else if ((temDir.getLeftText() == null) || (temDir.getLeftText() == string.Empty))
                                {
                                    this.SetWidgetBackGroundImageRed(temDir.c_InputLeft, "0");
                                }
                                else if ((temDir.getRightText() == null) || (temDir.getRightText() == string.Empty))
                                {
                                    this.SetWidgetBackGroundImageRed(temDir.c_InputRight, "0");
                                }
                            }
                        }
                    }
                }

                if (StorageImgs.ContainsKey(EvlaZo.Common.GameHotkeyConstant.ToolboxType.AIM.ToString()))
                {
                    List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget> temList = StorageImgs[EvlaZo.Common.GameHotkeyConstant.ToolboxType.AIM.ToString()] as List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>;
                    if ((temList != null) && (temList.Count > 0))
                    {
                        foreach (EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget temW in temList)
                        {
                            EvlaZo.GameHotKey.Widget.GameHotKeyForTarget temDir = temW as EvlaZo.GameHotKey.Widget.GameHotKeyForTarget;
                            // Aim text is not trimmed, so text made only of spaces counts as
                            // filled here, unlike the checks below that call Trim.
                            if ((temDir.getInputText() != null && temDir.getInputText() != string.Empty))
                            {

                            }
                            else
                            {
                                if (temMap.ContainsKey("isAimInput")) { temMap["isAimInput"] = false; };
                                this.SetWidgetBackGroundImageRed(temDir.c_InputWidget, "0");
                            }
                        }
                    }
                }

                if (StorageImgs.ContainsKey(EvlaZo.Common.GameHotkeyConstant.ToolboxType.DEFAULT.ToString()))
                {
                    List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget> temList = StorageImgs[EvlaZo.Common.GameHotkeyConstant.ToolboxType.DEFAULT.ToString()] as List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>;
                    if ((temList != null) && (temList.Count > 0))
                    {
                        foreach (EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget temW in temList)
                        {
                            EvlaZo.GameHotKey.Widget.GameHotKeyForDefault temDir = temW as EvlaZo.GameHotKey.Widget.GameHotKeyForDefault;
                            // Trim makes whitespace-only text count as empty, so "  " fails while
                            // "A" passes.
                            if ((temDir.getInputText() != null && temDir.getInputText().Trim() != string.Empty))
                            {

                            }
                            else
                            {
                                if (temMap.ContainsKey("isInput")) { temMap["isInput"] = false; };
                                this.SetWidgetBackGroundImageRed(temDir.c_InputWidget, "0");

                            }
                        }
                    }
                }

                if (StorageImgs.ContainsKey(EvlaZo.Common.GameHotkeyConstant.ToolboxType.MACRO.ToString()))
                {
                    List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget> temList = StorageImgs[EvlaZo.Common.GameHotkeyConstant.ToolboxType.MACRO.ToString()] as List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>;
                    if ((temList != null) && (temList.Count > 0))
                    {
                        foreach (EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget temW in temList)
                        {
                            EvlaZo.GameHotKey.Widget.GameHotKeyForMacro temDir = temW as EvlaZo.GameHotKey.Widget.GameHotKeyForMacro;
                            if ((temDir.getInputText() != null && temDir.getInputText().Trim() != string.Empty))
                            {

                            }
                            else
                            {
                                // Macro, continuous-click, custom-slide, cancel-smart-casting,
                                // viewing-angle and mouse-incremental widgets all use this same
                                // single-input, trimmed test, each clearing its own flag.
                                if (temMap.ContainsKey("isMacroInput")) { temMap["isMacroInput"] = false; };
                                this.SetWidgetBackGroundImageRed(temDir.c_InputWidget, "0");

                            }
                        }
                    }
                }

                if (StorageImgs.ContainsKey(EvlaZo.Common.GameHotkeyConstant.ToolboxType.CONTINUOUS_CLICK.ToString()))
                {
                    List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget> temList = StorageImgs[EvlaZo.Common.GameHotkeyConstant.ToolboxType.CONTINUOUS_CLICK.ToString()] as List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>;
                    if ((temList != null) && (temList.Count > 0))
                    {
                        foreach (EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget temW in temList)
                        {
                            EvlaZo.GameHotKey.Widget.GameHotKeyForContinuousClick temDir = temW as EvlaZo.GameHotKey.Widget.GameHotKeyForContinuousClick;
                            if ((temDir.getInputText() != null && temDir.getInputText().Trim() != string.Empty))
                            {

                            }
                            else
                            {
                                if (temMap.ContainsKey("isContinuousClickInput")) { temMap["isContinuousClickInput"] = false; };
                                this.SetWidgetBackGroundImageRed(temDir.c_InputWidget, "0");

                            }
                        }
                    }
                }

                if (StorageImgs.ContainsKey(EvlaZo.Common.GameHotkeyConstant.ToolboxType.SMART_CASTING.ToString()))
                {
                    List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget> temList = StorageImgs[EvlaZo.Common.GameHotkeyConstant.ToolboxType.SMART_CASTING.ToString()] as List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>;
                    if ((temList != null) && (temList.Count > 0))
                    {
                        foreach (EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget temW in temList)
                        {
                            EvlaZo.GameHotKey.Widget.GameHotKeyForSmartCasting temDir = temW as EvlaZo.GameHotKey.Widget.GameHotKeyForSmartCasting;
                            // Smart casting is checked through GetHotKey instead of an input text,
                            // with IsNullOrEmpty and no trimming.
                            if (!string.IsNullOrEmpty(temDir.GetHotKey()))
                            {

                            }
                            else
                            {
                                if (temMap.ContainsKey("isSmartCastingInput")) { temMap["isSmartCastingInput"] = false; };
                                this.SetWidgetBackGroundImageRed(temDir.c_InputWidget, "0");

                            }
                        }
                    }
                }

                if (StorageImgs.ContainsKey(EvlaZo.Common.GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString()))
                {
                    List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget> temList = StorageImgs[EvlaZo.Common.GameHotkeyConstant.ToolboxType.RIGHT_MOUSE_CLICK_MOVE.ToString()] as List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>;
                    if ((temList != null) && (temList.Count > 0))
                    {
                        foreach (EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget temW in temList)
                        {
                            EvlaZo.GameHotKey.Widget.GameHotKeyForRightMouseMove temDir = temW as EvlaZo.GameHotKey.Widget.GameHotKeyForRightMouseMove;
                            // A right-mouse-move widget is filled when either its stop-move or its
                            // keep-move text has non-blank content.
                            if ((temDir.getStopMoveInputText() != null && temDir.getStopMoveInputText().Trim() != string.Empty) || (temDir.getKeepMoveInputText() != null && temDir.getKeepMoveInputText().Trim() != string.Empty))
                            {

                            }
                            else
                            {
                                if (temMap.ContainsKey("isMouseRigthMoveInput")) { temMap["isMouseRigthMoveInput"] = false; };
                                // Reached only with both texts blank, so the stop-move input is
                                // the one marked.
                                if ((temDir.getStopMoveInputText() == null) || (temDir.getStopMoveInputText().Trim() == string.Empty))
                                {
                                    this.SetWidgetBackGroundImageRed(temDir._stopMoveInputWidget, "0");
                                }
                                else if ((temDir.getKeepMoveInputText() == null) || (temDir.getKeepMoveInputText().Trim() == string.Empty))
                                {
                                    this.SetWidgetBackGroundImageRed(temDir._keepMoveInputWidget, "0");
                                }
                            }
                        }
                    }
                }

                if (StorageImgs.ContainsKey(EvlaZo.Common.GameHotkeyConstant.ToolboxType.CUSTOM_SLIDE.ToString()))
                {
                    List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget> temList = StorageImgs[EvlaZo.Common.GameHotkeyConstant.ToolboxType.CUSTOM_SLIDE.ToString()] as List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>;
                    if ((temList != null) && (temList.Count > 0))
                    {
                        foreach (EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget temW in temList)
                        {
                            EvlaZo.GameHotKey.Widget.GameHotKeyForCustomSlideLine temDir = temW as EvlaZo.GameHotKey.Widget.GameHotKeyForCustomSlideLine;
                            if ((temDir.getInputText() != null && temDir.getInputText().Trim() != string.Empty))
                            {

                            }
                            else
                            {
                                if (temMap.ContainsKey("isCustomSlide")) { temMap["isCustomSlide"] = false; };
                                this.SetWidgetBackGroundImageRed(temDir.c_InputWidget, "0");

                            }
                        }
                    }
                }

                if (StorageImgs.ContainsKey(EvlaZo.Common.GameHotkeyConstant.ToolboxType.CANCEL_SMART_CASTING.ToString()))
                {
                    List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget> temList = StorageImgs[EvlaZo.Common.GameHotkeyConstant.ToolboxType.CANCEL_SMART_CASTING.ToString()] as List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>;
                    if ((temList != null) && (temList.Count > 0))
                    {
                        foreach (EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget temW in temList)
                        {
                            EvlaZo.GameHotKey.Widget.GameHotKeyForCancelSmartCasting temDir = temW as EvlaZo.GameHotKey.Widget.GameHotKeyForCancelSmartCasting;
                            if ((temDir.getInputText() != null && temDir.getInputText().Trim() != string.Empty))
                            {

                            }
                            else
                            {
                                if (temMap.ContainsKey("isCancleSmartCastingInput")) { temMap["isCancleSmartCastingInput"] = false; };
                                this.SetWidgetBackGroundImageRed(temDir.c_InputWidget, "0");

                            }
                        }
                    }
                }

                if (StorageImgs.ContainsKey(EvlaZo.Common.GameHotkeyConstant.ToolboxType.VIEWING_ANGLE.ToString()))
                {
                    List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget> temList = StorageImgs[EvlaZo.Common.GameHotkeyConstant.ToolboxType.VIEWING_ANGLE.ToString()] as List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>;
                    if ((temList != null) && (temList.Count > 0))
                    {
                        foreach (EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget temW in temList)
                        {
                            EvlaZo.GameHotKey.Widget.GameHotKeyForViewingAngle temDir = temW as EvlaZo.GameHotKey.Widget.GameHotKeyForViewingAngle;
                            if ((temDir.getInputText() != null && temDir.getInputText().Trim() != string.Empty))
                            {

                            }
                            else
                            {
                                if (temMap.ContainsKey("isViewAngleInput")) { temMap["isViewAngleInput"] = false; };
                                this.SetWidgetBackGroundImageRed(temDir.c_InputWidget, "0");

                            }
                        }
                    }
                }
                if (StorageImgs.ContainsKey(EvlaZo.Common.GameHotkeyConstant.ToolboxType.MOUSE_INCREMENTAL.ToString()))
                {
                    List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget> temList = StorageImgs[EvlaZo.Common.GameHotkeyConstant.ToolboxType.MOUSE_INCREMENTAL.ToString()] as List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>;
                    if ((temList != null) && (temList.Count > 0))
                    {
                        foreach (EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget temW in temList)
                        {
                            EvlaZo.GameHotKey.Widget.GameHotKeyForMouseIncremental temDir = temW as EvlaZo.GameHotKey.Widget.GameHotKeyForMouseIncremental;
                            if ((temDir.getInputText() != null && temDir.getInputText().Trim() != string.Empty))
                            {

                            }
                            else
                            {
                                if (temMap.ContainsKey("isMouseIncremental")) { temMap["isMouseIncremental"] = false; };
                                this.SetWidgetBackGroundImageRed(temDir.c_InputWidget, "0");
                            }
                        }
                    }
                }

                // This block and the next two look up their types by literal keys rather than
                // ToolboxType names. Unlike the earlier checks, a slide-attack widget fails when
                // any single one of its five parts is empty.
                if (StorageImgs.ContainsKey("SLIDE_ATTACK"))
                {
                    List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget> temList = StorageImgs["SLIDE_ATTACK"] as List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>;
                    if ((temList != null) && (temList.Count > 0))
                    {
                        foreach (EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget temW in temList)
                        {
                            EvlaZo.Control.GameHotKey.Widget.GameHotKeyForSlideAttack temCtl = temW as EvlaZo.Control.GameHotKey.Widget.GameHotKeyForSlideAttack;
                            // Widgets that are not slide-attack controls give null from the cast
                            // and are skipped without affecting the flag.
                            if (temCtl != null)
                            {
                                bool isError = false;
                                // The parts are tested in left, bottom, right, top, center order,
                                // and only the first empty one is marked. With left filled and
                                // both bottom and top empty, only the bottom key turns red. The
                                // ShowText values are read from the _part inputs, but the PART_
                                // keys are the ones painted.
                                if (string.IsNullOrEmpty(temCtl._partLeftInput.ShowText))
                                {
                                    this.SetWidgetBackGroundImageRed(temCtl.PART_LeftKey, "0");
                                    isError = true;
                                }
                                else if (string.IsNullOrEmpty(temCtl._partBottomInput.ShowText))
                                {
                                    this.SetWidgetBackGroundImageRed(temCtl.PART_BottomKey, "0");
                                    isError = true;
                                }
                                else if (string.IsNullOrEmpty(temCtl._partRightInput.ShowText))
                                {
                                    this.SetWidgetBackGroundImageRed(temCtl.PART_RightKey, "0");
                                    isError = true;
                                }
                                else if (string.IsNullOrEmpty(temCtl._partTopInput.ShowText))
                                {
                                    this.SetWidgetBackGroundImageRed(temCtl.PART_TopKey, "0");
                                    isError = true;
                                }
                                else if (string.IsNullOrEmpty(temCtl._partCenterInput.ShowText))
                                {
                                    this.SetWidgetBackGroundImageRed(temCtl.PART_CenterKey, "0");
                                    isError = true;
                                }

                                // isError leaves the flag untouched for complete widgets, and one
                                // incomplete widget is enough to set it false.
                                if (isError)
                                {
                                    if (temMap.ContainsKey("isSlideAttackInput")) { temMap["isSlideAttackInput"] = false; };
                                }
                            }
                        }
                    }
                }

                //滑动攻击 双指缩放 轮盘选择功能 增加检测
                if (StorageImgs.ContainsKey("PINCH_ZOOM"))
                {
                    List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget> temList = StorageImgs["PINCH_ZOOM"] as List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>;
                    if ((temList != null) && (temList.Count > 0))
                    {
                        foreach (EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget temW in temList)
                        {
                            EvlaZo.Control.GameHotKey.Widget.GameHotKeyForPinchZoom temCtl = temW as EvlaZo.Control.GameHotKey.Widget.GameHotKeyForPinchZoom;
                            if (temCtl != null)
                            {
                                bool isError = false;
                                // Pinch zoom needs both inputs filled. The min input is checked
                                // first, so when both are empty only the min part is marked.
                                if (string.IsNullOrEmpty(temCtl.m_inputCtl.ShowText))
                                {
                                    this.SetWidgetBackGroundImageRed(temCtl.PART_ZoomMin, "0");
                                    isError = true;
                                }
                                else if (string.IsNullOrEmpty(temCtl.m_inputCtl1.ShowText))
                                {
                                    this.SetWidgetBackGroundImageRed(temCtl.PART_ZoomMax, "0");
                                    isError = true;
                                }

                                if (isError)
                                {
                                    if (temMap.ContainsKey("isPinchZoomInput")) { temMap["isPinchZoomInput"] = false; };
                                }
                            }
                        }
                    }
                }

                if (StorageImgs.ContainsKey("ROULETTE_SELECTION"))
                {
                    List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget> temList = StorageImgs["ROULETTE_SELECTION"] as List<EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget>;
                    if ((temList != null) && (temList.Count > 0))
                    {
                        foreach (EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget temW in temList)
                        {
                            EvlaZo.Control.GameHotKey.Widget.GameHotKeyForRouletteSelection temCtl = temW as EvlaZo.Control.GameHotKey.Widget.GameHotKeyForRouletteSelection;
                            if (temCtl != null)
                            {
                                bool isError = false;
                                // Roulette selection has a single input, and that input alone
                                // decides its flag.
                                if (string.IsNullOrEmpty(temCtl.m_inputCtl.ShowText))
                                {
                                    this.SetWidgetBackGroundImageRed(temCtl.PART_Key, "0");
                                    isError = true;
                                }

                                if (isError)
                                {
                                    if (temMap.ContainsKey("isRouletteSelectionInput")) { temMap["isRouletteSelectionInput"] = false; };
                                }
                            }
                        }
                    }
                }
            }
            // The returned map always holds the same seventeen keys, whether or not StorageImgs
            // had any widgets.
            return temMap;
        }

        public void highlightedBorder(EvlaZo.GameHotKey.Widget.GameHotKeyGridWidget imageWidget, System.Windows.Controls.Border defBorder)
        {
        }

        /// <summary>
        /// Plain read and write wrapper over m_isConflictContainsKey, with no checks or side
        /// effects.
        /// </summary>
        public bool GetSetIsConflictContainsKey
        {
            get
            {
                return m_isConflictContainsKey;
            }
            set
            {
                m_isConflictContainsKey = value;
            }
        }


        /// <summary>
        /// 检查总映射上的可用于检测的所有控件，是否有按键冲突
        /// </summary>
        /// <param name="inputWidget"></param>
        /// <returns></returns>
        public bool InputWidgetCheckAllInputTextConflict(EvlaZo.GameHotKey.Widget.PublicWidget.PublicHotKeyForInputWidget inputWidget)
        {
            // Delegates the test to CheckAllInputTextConflict. On a conflict, it opens the
            // conflict window through the main form's popup manager, passing this editor, and
            // returns true. With no conflict it returns false and shows nothing.
            bool isValueConflict = CheckAllInputTextConflict(inputWidget);
            if (isValueConflict)
            {
                getMainForm().PopupDevWndManager.ShowHotKeyConflictWnd(this);
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion InputText 相关操作
    }
}
