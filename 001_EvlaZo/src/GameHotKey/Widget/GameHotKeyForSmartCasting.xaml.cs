/*
 * A WPF widget for one smart-casting hot key on the drag dialog's canvas. Key input goes through a
 * GameHotKeyInputControl, and a settings popup holds sliders and numeric boxes bound to the view
 * model's SmartCastAdjData. While the mouse is over a slider or the grid, the widget asks the
 * owning dialog to draw previews from the current values and hides the dialog's stored widgets.
 * Value changes tell the dialog that its state changed. GetDataModel writes the canvas position,
 * size and hot key back into the data model for saving.
 */
using HandyControl.Tools;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Widget.WidgetControl;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.Widget
{
    /// <summary>
    /// GameHotKeyForSmartCasting.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyForSmartCasting : GameHotKeyGridWidget
    {
        /// <summary>
        /// Owning dialog, or null when the constructor gets null. The slider, grid and
        /// ChangeOpacity handlers and GetDataModel use it without a null check, so they depend on a
        /// parent having been passed.
        /// </summary>
        GameHotKeyDragDlg m_setDlg;
        /// <summary>
        /// View model taken from the XAML DataContext and shared with the bindings. The constructor
        /// hands the dialog to it.
        /// </summary>
        private GameHotKeyForSmartCastViewModel _dataVModel;

        /// <summary>
        /// InitializeComponent must run first because the named parts (c_InputWidget,
        /// _adv_Settings, PART_*) and the DataContext come from the XAML.
        /// </summary>
        public GameHotKeyForSmartCasting(GameHotKeyDragDlg parent)
        {
            //对象必须先创建
            InitializeComponent();
            // m_inputCtl is created only here. Without a parent, SetHotKey, GetHotKey and
            // GetInputTextWidthUI would dereference null; only Clear guards with ?.
            if (parent != null)
            {
                m_setDlg = parent;
                m_inputCtl = new GameHotKeyInputControl(this, parent, c_InputWidget);
            }
            // Marking presses inside the settings popup as handled stops them from bubbling on to
            // handlers further up the element tree.
            _adv_Settings.MouseDown += (_, e) => { e.Handled = true; };
            // The cast gives null unless the XAML DataContext is a
            // GameHotKeyForSmartCastViewModel. The next line uses the result without a check, so
            // that DataContext is required.
            _dataVModel = DataContext as GameHotKeyForSmartCastViewModel;
            _dataVModel.HotKeySetDlg = m_setDlg;
            PART_VerLable.Text = AppCenterConstant.getTGVersion();
        }

        /// <summary>
        /// /设置热键
        /// </summary>
        /// <param name="keyCodeNum"></param>
        public void SetHotKey(int keyCodeNum)
        {
            // The numeric key code goes to the input control, which checks it against
            // c_InputWidget and updates the shown text.
            m_inputCtl.keyInputCheck(c_InputWidget, keyCodeNum);
        }

        /// <summary>
        /// /设置热键
        /// </summary>
        /// <param name="keyCodeStr"></param>
        public void SetHotKey(string keyCodeStr)
        {
            // The string form may be a key combination or a single key; the input control decides
            // which.
            m_inputCtl.InitCheckMixKeyOrSingleKey(c_InputWidget, keyCodeStr);
        }

        /// <summary>
        /// Declared with new, so it hides the base GetHotKey. A call through a GameHotKeyGridWidget
        /// reference gets the base version instead. The returned text is what GetDataModel converts
        /// into key codes.
        /// </summary>
        public new string GetHotKey()
        {
            return m_inputCtl.ShowText;
        }

        /// <summary>
        /// /设置输入框
        /// </summary>
        /// <returns></returns>
        public Double GetInputTextWidthUI()
        {
            return m_inputCtl.HotKeyLoadingWidth;
        }

        /// <summary>
        /// The close button is visible only while the mouse is over the widget.
        /// </summary>
        private void ThisMouseEnter(object sender, MouseEventArgs e)
        {
            PART_CloseBtn.Visibility = Visibility.Visible;
        }

        private void ThisMouseLeave(object sender, MouseEventArgs e)
        {
            PART_CloseBtn.Visibility = Visibility.Collapsed;
        }

        private void CloseBtnClick(object sender, MouseButtonEventArgs e)
        {
            // Removal is left to the dialog. Marking the press handled keeps it from reaching
            // other mouse handlers up the tree.
            m_setDlg?.removeWidget(this);
            e.Handled = true;
            return;
        }

        private void SetBtnClick(object sender, RoutedEventArgs e)
        {
            // Opens the popup only when it is closed; clicking again while it is open leaves it
            // open.
            if(!_adv_Settings.IsOpen)
                    _adv_Settings.IsOpen = true;

            // Assigning HandleMode to itself runs its setter again with the current value before
            // RefreshHandMode.
            _dataVModel.SmartCastDataModel.HandleMode = _dataVModel.SmartCastDataModel.HandleMode;
            _dataVModel.RefreshHandMode();
        }

        #region NumericUpDown
        private void PART_Numeric_ValueChanged(object sender, HandyControl.Data.FunctionEventArgs<double> e)
        {
            // Changes raised while the widget is not visible do not mark the dialog as changed.
            if (!IsVisible)
                return;
            m_setDlg?.setStateChanged();
        }
        #endregion

        #region Slider
        /// <summary>
        /// Redraws the dialog preview that matches the moved slider, then marks the dialog as
        /// changed.
        /// </summary>
        private void PART_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!IsVisible)
                return;

            var cur = sender as Slider;
            if (cur != null && cur.Tag != null)
            {
                // Tag must hold a SmartCastWeightType, or the cast throws.
                SmartCastWeightType tag = (SmartCastWeightType)cur.Tag;
                switch (tag)
                {
                    // The hot key range and restricted area sliders share one preview. It gets
                    // both values and the restricted area slider's Maximum.
                    case SmartCastWeightType.HotKeyRangeSlider:
                    case SmartCastWeightType.MouseSkillRestrictedArea:
                        m_setDlg.SetSmartCastHotKeyRangeVis(true,
                            this,
                            _dataVModel.SmartCastDataModel.SmartCastAdjData.HotKeyRangeVal,
                            _dataVModel.SmartCastDataModel.SmartCastAdjData.RestrictedAreaVal,
                            PART_RestrictedAreaSlider.Maximum);
                        break;

                    // Center sliders redraw both the center offset and the skill range, so the two
                    // previews stay consistent.
                    case SmartCastWeightType.MouseSkillCenterUD:
                    case SmartCastWeightType.MouseSkillCenterLR:
                        {
                            m_setDlg.SetSmartCastCenterOffset(true,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillCenterLRVal,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillCenterUDVal);

                            m_setDlg.SetSmartCastRange(true,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillUpRanger,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillDownRanger,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillLeftRightRanger);
                        }
                        break;
                    // Range sliders make the same two calls as the center sliders.
                    case SmartCastWeightType.MouseSkillRangeUp:
                    case SmartCastWeightType.MouseSkillRangeLeftRight:
                    case SmartCastWeightType.MouseSkillRangeDown:

                        {
                            m_setDlg.SetSmartCastCenterOffset(true,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillCenterLRVal,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillCenterUDVal);

                            m_setDlg.SetSmartCastRange(true,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillUpRanger,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillDownRanger,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillLeftRightRanger);
                        }
                        break;
                    default:
                        break;
                }
            }

            // Runs for every slider that passes the visibility check, even one without a Tag.
            m_setDlg?.setStateChanged();
        }

        /// <summary>
        /// Shows the preview for the hovered slider, dims the settings border and hides the
        /// dialog's stored widgets. Nothing happens for a slider without a Tag.
        /// </summary>
        private void PART_Slider_MouseEnter(object sender, MouseEventArgs e)
        {
            var cur = sender as Slider;
            if (cur != null && cur.Tag != null)
            {
                SmartCastWeightType tag = (SmartCastWeightType)cur.Tag;
                switch (tag)
                {
                    case SmartCastWeightType.HotKeyRangeSlider:
                    case SmartCastWeightType.MouseSkillRestrictedArea:
                        m_setDlg.SetSmartCastHotKeyRangeVis(true,
                            this,
                            _dataVModel.SmartCastDataModel.SmartCastAdjData.HotKeyRangeVal,
                            _dataVModel.SmartCastDataModel.SmartCastAdjData.RestrictedAreaVal,
                            PART_RestrictedAreaSlider.Maximum);
                        break;

                    case SmartCastWeightType.MouseSkillCenterUD:
                    case SmartCastWeightType.MouseSkillCenterLR:
                        {
                            m_setDlg.SetSmartCastCenterOffset(true,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillCenterLRVal,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillCenterUDVal);

                            m_setDlg.SetSmartCastRange(true,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillUpRanger,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillDownRanger,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillLeftRightRanger);
                        }
                        break;
                    case SmartCastWeightType.MouseSkillRangeUp:
                    case SmartCastWeightType.MouseSkillRangeLeftRight:
                    case SmartCastWeightType.MouseSkillRangeDown:

                        {
                            m_setDlg.SetSmartCastCenterOffset(true,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillCenterLRVal,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillCenterUDVal);

                            m_setDlg.SetSmartCastRange(true,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillUpRanger,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillDownRanger,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillLeftRightRanger);
                        }
                        break;
                    default:
                        break;
                }
                // The settings border is set to 0.4 here and back to 1 in PART_Slider_MouseLeave.
                PART_SettingBorder.Opacity = 0.4;
                ChangeOpacity(true);
            }
        }

        /// <summary>
        /// Hides the preview group that PART_Slider_MouseEnter showed for the same Tag, then
        /// restores the border and the stored widgets.
        /// </summary>
        private void PART_Slider_MouseLeave(object sender, MouseEventArgs e)
        {
            var cur = sender as Slider;
            if (cur != null && cur.Tag != null)
            {
                SmartCastWeightType tag = (SmartCastWeightType)cur.Tag;
                switch (tag)
                {
                    case SmartCastWeightType.HotKeyRangeSlider:
                    case SmartCastWeightType.MouseSkillRestrictedArea:
                        // With visibility false, the dialog gets null, zeros and 10 in place of
                        // real values.
                        m_setDlg.SetSmartCastHotKeyRangeVis(false,
                           null,
                           0, 0, 10);
                        break;

                    case SmartCastWeightType.MouseSkillCenterUD:
                    case SmartCastWeightType.MouseSkillCenterLR:
                        {
                            m_setDlg.SetSmartCastCenterOffset(false, null, null);

                            m_setDlg.SetSmartCastRange(false, null, null, null);
                        }
                        break;
                    case SmartCastWeightType.MouseSkillRangeUp:
                    case SmartCastWeightType.MouseSkillRangeLeftRight:
                    case SmartCastWeightType.MouseSkillRangeDown:

                        {
                            m_setDlg.SetSmartCastCenterOffset(false, null, null);

                            m_setDlg.SetSmartCastRange(false, null, null, null);
                        }
                        break;
                    default:
                        break;
                }
                PART_SettingBorder.Opacity = 1;
                ChangeOpacity(false);
            }
        }

        /// <summary>
        /// isHide true sets Opacity to 0 on every widget in every list of the dialog's StorageImgs;
        /// false sets Opacity back to 1.
        /// </summary>
        private void ChangeOpacity(bool isHide)
        {
            foreach (var item in m_setDlg.StorageImgs.Values)
            {
                foreach (GameHotKeyGridWidget control in item)
                {
                    if (isHide)
                        control.Opacity = 0f;
                    else
                        control.Opacity = 1;
                }
            }
        }
        #endregion

        /// <summary>
        /// Fills the view model's SmartCastDataModel with the layout and key data and returns that
        /// same object, so callers share it with the bindings.
        /// </summary>
        public SmartCastDataModel GetDataModel()
        {
            var dataModel = this.DataContext as GameHotKeyForSmartCastViewModel;
            if (dataModel != null)
            {
                // The live SmartCastAdjData the sliders are bound to is saved. With global settings
                // on it is the shared global object, so the widget's own data kept in
                // DefualtAdjData is saved instead.
                if (dataModel.SmartCastDataModel.IsOpenGlobalSettings)
                {
                    dataModel.SmartCastDataModel.SmartCastAdjData = dataModel.DefualtAdjData;
                }

                // Position and size are stored as fractions of the panel, rounded to 6 digits. For
                // example, left 150 on a 600-wide panel gives 0.25, and width 40 gives 0.066667.
                double left = Math.Round(Canvas.GetLeft(this) / m_setDlg.HotKeySetPanel.Width, 6);
                double top = Math.Round(Canvas.GetTop(this) / m_setDlg.HotKeySetPanel.Height, 6);
                double ww = Math.Round(Width / m_setDlg.HotKeySetPanel.Width, 6);
                double hh = Math.Round(Height / m_setDlg.HotKeySetPanel.Height, 6);
                dataModel.SmartCastDataModel.ViewRect = new System.Windows.Rect(left, top, ww, hh);
                // The shown hot key text becomes a numeric code in HotKey and a
                // combination-or-single form in HotKeyStr.
                dataModel.SmartCastDataModel.HotKey = KeyCodeMap.getKeyCode(GetHotKey());
                dataModel.SmartCastDataModel.HotKeyStr = KeyCodeMap.GetMixKeyOrSingleKeyNum(GetHotKey());
                // IsSync comes from the base widget.
                dataModel.SmartCastDataModel.IsSyncFlag = IsSync;

                return dataModel.SmartCastDataModel;
            }
            // Returns null when the DataContext is not the expected view model.
            return null;
        }

        /// <summary>
        /// Clears the base widget state first, then the input control if one exists.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            m_inputCtl?.Clear();
        }

        /// <summary>
        /// Hovering the grid shows all three previews at once, while a slider shows only its own
        /// group. The settings border opacity is left unchanged.
        /// </summary>
        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!IsVisible)
                return;

            m_setDlg.SetSmartCastHotKeyRangeVis(true,
                       this,
                       _dataVModel.SmartCastDataModel.SmartCastAdjData.HotKeyRangeVal,
                       _dataVModel.SmartCastDataModel.SmartCastAdjData.RestrictedAreaVal,
                       PART_RestrictedAreaSlider.Maximum);

            m_setDlg.SetSmartCastCenterOffset(true,
                              _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillCenterLRVal,
                              _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillCenterUDVal);

            m_setDlg.SetSmartCastRange(true,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillUpRanger,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillDownRanger,
                                _dataVModel.SmartCastDataModel.SmartCastAdjData.SkillLeftRightRanger);

            ChangeOpacity(true);
        }

        /// <summary>
        /// Hides every preview and restores the stored widgets. Unlike Grid_MouseEnter, it has no
        /// IsVisible check.
        /// </summary>
        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            m_setDlg.SetSmartCastHotKeyRangeVis(false,
                    null,
                    0, 0, 10);

            m_setDlg.SetSmartCastCenterOffset(false, null, null);

            m_setDlg.SetSmartCastRange(false, null, null, null);
            ChangeOpacity(false);
        }
    }
}
