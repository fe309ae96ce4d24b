/*
 * Sizes and places the overlay shapes on the HotKeySetPanel canvas that show a hotkey widget's
 * casting reach, restricted area, direction ranges, aim anchor, walk range and target-search
 * range, plus the pair of crossing guide lines. Values given in device pixels, or in units tied to
 * a 1080-pixel short side, are first scaled by the ratio of the device's shorter side
 * (m_resolutionWidth/m_resolutionHeight) to 1080. They are then passed to switchMobileToPanel
 * together with the device dimension and the matching panel dimension. PART_HorLine and
 * PART_VerLine are shared by the centre-offset, centre-point and target-range code, so whichever
 * runs last decides where the guides sit. Several Loc methods only size and place an element and
 * leave adding it to the panel and showing it to the matching Vis method.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.Helper;
using Point = System.Windows.Point;
namespace EvlaZo
{
    public partial class GameHotKeyDragDlg
    {
        /// <summary>
        /// Shows a round casting-reach overlay centred on widget gw, with an inner restricted-area
        /// disc sized as a fraction of it. Any other combination of arguments hides the overlay.
        /// </summary>
        public void SetSmartCastHotKeyRangeVis(bool isShow, GameHotKeyGridWidget gw = null, double radius = 0, double restrictedArea = 0, double restrictedAreaMax = 10)
        {
            // A null widget or a zero radius takes the hide branch, the same as isShow being
            // false.
            if (isShow && gw != null && radius != 0)
            {
                // The overlay joins the panel on the first show only, so calling this repeatedly
                // never adds it twice.
                if (!HotKeySetPanel.Children.Contains(PART_SmartCastHotKeyRange))
                {
                    HotKeySetPanel.Children.Add(PART_SmartCastHotKeyRange);
                }
                PART_SmartCastHotKeyRange.Visibility = Visibility.Visible;
                // The 1080 start value is always replaced, because the if/else below picks the
                // smaller of the two resolution sides in every case. Equal sides take the width.
                int smallVal = 1080;
                if (m_resolutionHeight < m_resolutionWidth)
                {
                    smallVal = m_resolutionHeight;
                }
                else
                {
                    smallVal = m_resolutionWidth;
                }
                // radius is counted in tenths of the final size at a 1080 short side. For a
                // 1280x720 device with radius 20: 720/1080 × 20 × 10 ≈ 133.3 before the diameter
                // is formed.
                double _widget_size = (smallVal / 1080f) * radius * 10;
                // The panel's shorter side is the counterpart of smallVal, and both are passed to
                // switchMobileToPanel below.
                int smaller = 0;
                if (HotKeySetPanel.Width < HotKeySetPanel.Height)
                {
                    smaller = (int)HotKeySetPanel.Width;
                }
                else
                {
                    smaller = (int)HotKeySetPanel.Height;
                }
                // The radius is doubled to give a diameter, and the (int) cast drops any fraction.
                // For example, 133.3 × 2 = 266.6 is passed as 266.
                int dpiSize = switchMobileToPanel(smallVal, (int)(_widget_size * 2), smaller);
                PART_SmartCastHotKeyRange.Width = dpiSize;
                PART_SmartCastHotKeyRange.Height = dpiSize;
                // restrictedArea is a share out of restrictedAreaMax of the outer diameter. With
                // dpiSize 200, max 10 and restrictedArea 5, the disc is 100 across.
                double restrictedAreaSize = (dpiSize * 1f / restrictedAreaMax) * restrictedArea;
                PART_SmartCastRestrictedArea.Width = restrictedAreaSize;
                PART_SmartCastRestrictedArea.Height = restrictedAreaSize;
                // These are the widget's centre on the panel canvas, taken from its stored Canvas
                // left/top and its Width/Height.
                double _pos_x = Canvas.GetLeft(gw) + gw.Width / 2;
                double _pos_y = Canvas.GetTop(gw) + gw.Height / 2;
                // Subtracting half the overlay size makes the overlay's top-left land so that its
                // centre matches the widget's centre.
                double _loc_x = _pos_x - PART_SmartCastHotKeyRange.Width / 2;
                double _loc_y = _pos_y - PART_SmartCastHotKeyRange.Height / 2;
                Canvas.SetLeft(PART_SmartCastHotKeyRange, _loc_x);
                Canvas.SetTop(PART_SmartCastHotKeyRange, _loc_y);
            }
            else
            {
                // Hiding only changes Visibility. The element stays in the panel's Children, ready
                // for the next show.
                PART_SmartCastHotKeyRange.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Moves the guide-line crossing to the screen centre shifted by (offsetX, offsetY), with
        /// the offsets given at a 1080 short side. Missing offsets or isShow false hide the guides
        /// instead.
        /// </summary>
        public void SetSmartCastCenterOffset(bool isShow, int? offsetX = null, int? offsetY = null)
        {
            if (isShow && offsetX != null && offsetY != null)
            {
                SetPositioningGuidesVis(true);
                int smallVal = 1080;
                if (m_resolutionHeight < m_resolutionWidth)
                {
                    smallVal = m_resolutionHeight;
                }
                else
                {
                    smallVal = m_resolutionWidth;
                }
                // For a 1280x720 device the ratio is 720/1080 ≈ 0.667, so an offset of 90 becomes
                // 60 device pixels.
                float _ratio = smallVal / 1080f;
                float? _ofsetX = _ratio * (float?)offsetX;
                float? _ofsetY = _ratio * (float?)offsetY;
                // Integer division floors the centre for odd resolutions: 1921 / 2 = 960.
                int centerX = m_resolutionWidth / 2;
                int centerY = m_resolutionHeight / 2;
                // Each axis is converted on its own, using its device side and the matching panel
                // side. For a 1920x1080 device, offsetX 100 and offsetY −50 give device points
                // 1060 and 490 before conversion.
                int pos_X = switchMobileToPanel(m_resolutionWidth, (int)(centerX + _ofsetX.Value), (int)HotKeySetPanel.Width);
                int pos_Y = switchMobileToPanel(m_resolutionHeight, (int)(centerY + _ofsetY.Value), (int)HotKeySetPanel.Height);

                // Only the guides' position changes here. Visibility was already set by the
                // SetPositioningGuidesVis(true) call above.
                SetPositioningGuidesLoc(pos_X, pos_Y);
            }
            else
            {
                // The guides are shared, so hiding them here also hides them for the centre-point
                // and target-range views.
                SetPositioningGuidesVis(false);
            }
        }
        /// <summary>
        /// Shows the skill-range shape centred horizontally on the screen centre. Its reach above
        /// and below can differ, so it extends radiusUp upward and radiusDown downward. All three
        /// radii must be given for it to show.
        /// </summary>
        public void SetSmartCastRange(
            bool isShow,
            double? radiusUp = null,
            double? radiusDown = null,
            double? radiusLR = null)
        {
            // The non-null checks are required, because the (int) casts of the nullable radii
            // below would throw on null.
            if (isShow && radiusUp != null && radiusDown != null && radiusLR != null)
            {
                if (!HotKeySetPanel.Children.Contains(PART_SmartCastSkillRange))
                {
                    HotKeySetPanel.Children.Add(PART_SmartCastSkillRange);
                }
                PART_SmartCastSkillRange.Visibility = Visibility.Visible;
                //计算映射坐标
                int smallVal = 1080;
                if (m_resolutionHeight < m_resolutionWidth)
                {
                    smallVal = m_resolutionHeight;
                }
                else
                {
                    smallVal = m_resolutionWidth;
                }

                int smaller = 0;
                if (HotKeySetPanel.Width < HotKeySetPanel.Height)
                {
                    smaller = (int)HotKeySetPanel.Width;
                }
                else
                {
                    smaller = (int)HotKeySetPanel.Height;
                }
               
                
                // Each radius is scaled like the casting reach, in tenths, at a 1080 short side.
                // On a 1920x1080 device, radiusUp 30 becomes 300 device pixels.
                float _ratio = smallVal / 1080f;
                double? radius_Up = _ratio * radiusUp*10;
                double? radius_LR = _ratio * radiusLR * 10;
                double? radius_Down = _ratio * radiusDown * 10;

                // The anchor is the screen centre, converted per axis to panel coordinates.
                int pos_X = switchMobileToPanel(m_resolutionWidth, m_resolutionWidth/2, (int)HotKeySetPanel.Width);
                int pos_Y = switchMobileToPanel(m_resolutionHeight, m_resolutionHeight/2, (int)HotKeySetPanel.Height);

                // The three radii are converted with the shorter sides of device and panel, so the
                // shape keeps its proportions whatever the aspect ratio.
                int mx = switchMobileToPanel(smallVal, (int)radius_Up, smaller);
                int lrx = switchMobileToPanel(smallVal, (int)radius_LR, smaller);
                int dx = switchMobileToPanel(smallVal, (int)radius_Down , smaller);

                // un is the vertical reach. Doubling it for Height, and placing the top 2·mx above
                // the centre, leaves the bottom at centre + 2·dx.
                int un = mx + dx;
                PART_SmartCastSkillRange.Width = lrx*2;
                PART_SmartCastSkillRange.Height = un*2;
       
                // Worked example with mx 40, dx 20, lrx 30 and panel centre (300, 200): Width is
                // 60, Height is 120, left is 270, top is 120, and the bottom lands at 240.
                int loc_x = pos_X - lrx;
                int loc_y = pos_Y - mx*2;
                Canvas.SetLeft(PART_SmartCastSkillRange, loc_x);
                Canvas.SetTop(PART_SmartCastSkillRange, loc_y);
            }
            else
            {
                // isShow false or any missing radius hides the shape and leaves it in the panel.
                PART_SmartCastSkillRange.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// The casting reach of the left-mouse (MOBA) key in phone pixels, shown round the widget
        /// while the mouse is over it.
        /// </summary>
        public int SmartCastRange { get; set; } = GameHotkeyConstant.SMART_CASTING_RANGE_VAL_SCALE_DEFAULT;

        /// <summary>
        /// Null means no value has been set in this session, so the matching property falls back to
        /// the stored mapping and then to the default.
        /// </summary>
        private int? mouseCorrectionGlobalVal;
        private int? mobaControlCenterVerticalPointOffset;

        /// <summary>
        /// The mouse correction speed shared by every left-mouse key of the mapping: the value
        /// set in this session, else the loaded mapping's, else the default.
        /// </summary>
        public int MouseCorrectionGlobalVal
        {
            get => mouseCorrectionGlobalVal ?? GetStoredInt(GameHotkeyConstant.GAME_CONTROL_MOBA_MOUSE_CORRECT_PARAMETERS, GameHotkeyConstant.GAME_CONTROL_MOBA_MOUSE_CORRECT_PARAMETERS_DEFAULT);
            set => mouseCorrectionGlobalVal = value;
        }

        /// <summary>
        /// How far below the screen centre (phone pixels) the character stands, the point the
        /// left-mouse keys cast from.
        /// </summary>
        public int MobaControlCenterVerticalPointOffset
        {
            get => mobaControlCenterVerticalPointOffset ?? GetStoredInt(GameHotkeyConstant.GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS, GameHotkeyConstant.GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS_DEFAULT);
            set => mobaControlCenterVerticalPointOffset = value;
        }

        /// <summary>
        /// Reads an integer setting from StorageFileHotkeys. The default is returned when the store
        /// is null, the key is absent, its value is null, or the value fails
        /// KeyCodeMap.isValidInteger.
        /// </summary>
        private int GetStoredInt(string key, int defaultVal)
        {
            // The ContainsKey and null checks must come before the indexer calls, so the lookup
            // never runs on a missing key.
            if (StorageFileHotkeys != null && StorageFileHotkeys.ContainsKey(key) && StorageFileHotkeys[key] != null && KeyCodeMap.isValidInteger(StorageFileHotkeys[key]))
            {
                return StringHelper.ConvertToInt(StorageFileHotkeys[key].ToString());
            }
            return defaultVal;
        }

        /// <summary>
        /// Sizes the casting reach circle from SmartCastRange and centres it on the widget.
        /// </summary>
        public void setSmartCastRangeLocaton(GameHotKeyGridWidget gw)
        {
            if (!HotKeySetPanel.Children.Contains(c_SmartCastRange))
            {
                HotKeySetPanel.Children.Add(c_SmartCastRange);
            }
            // Unlike the 1080-based methods above, SmartCastRange is already in device pixels, so
            // no ratio is applied and only the doubled value goes through switchMobileToPanel.
            int smallVal = m_resolutionHeight < m_resolutionWidth ? m_resolutionHeight : m_resolutionWidth;
            int smaller = HotKeySetPanel.Width < HotKeySetPanel.Height ? (int)HotKeySetPanel.Width : (int)HotKeySetPanel.Height;
            int size = switchMobileToPanel(smallVal, SmartCastRange * 2, smaller);
            c_SmartCastRange.Width = size;
            c_SmartCastRange.Height = size;
            // size / 2.0 keeps the half-size fractional. With an odd size such as 121, the
            // circle's centre then still falls exactly on the widget's centre.
            Canvas.SetLeft(c_SmartCastRange, Canvas.GetLeft(gw) + gw.Width / 2 - size / 2.0);
            Canvas.SetTop(c_SmartCastRange, Canvas.GetTop(gw) + gw.Height / 2 - size / 2.0);
        }

        /// <summary>
        /// Marks the point the left-mouse keys cast from: the screen centre moved down by
        /// MobaControlCenterVerticalPointOffset.
        /// </summary>
        public void CenterPointGridShowOrHide(bool isShow)
        {
            // The position is recomputed only when showing. Hiding leaves the guides where they
            // were.
            if (isShow)
            {
                int pos_X = switchMobileToPanel(m_resolutionWidth, m_resolutionWidth / 2, (int)HotKeySetPanel.Width);
                // The vertical offset is added in device pixels before conversion. For a 1920x1080
                // device with offset 100, the device point is (960, 640).
                int pos_Y = switchMobileToPanel(m_resolutionHeight, m_resolutionHeight / 2 + MobaControlCenterVerticalPointOffset, (int)HotKeySetPanel.Height);
                SetPositioningGuidesLoc(pos_X, pos_Y);
            }
            // Visibility is set on both branches, and it applies to the guides shared with the
            // other views.
            SetPositioningGuidesVis(isShow);
        }

        /// <summary>
        /// 方向键，范围显示
        /// </summary>
        public int DirectionPressRange
        {
            // Setting the value makes the press-range element a square of that side in panel
            // units.
            set
            {
                PART_DirectionPressRange.Width = value;
                PART_DirectionPressRange.Height = value;
            }
            get
            {
                // Convert.ToInt32 rounds the double Width to the nearest integer, with ties going
                // to the even number, so reading the value back can differ from a fractional
                // width.
                return Convert.ToInt32(PART_DirectionPressRange.Width);
            }
        }
        /// <summary>
        /// Sizes the press-range square from size, a radius at a 1080 short side, and centres it on
        /// widget gw. This method adds the square to the panel but leaves its visibility to
        /// SetDirectionPressRangeVis.
        /// </summary>
        public void SetDirectionPressRangeLoc(GameHotKeyGridWidget gw, int size)
        {
            //想要按键的范围映射为1080的大小，再映射为面板大小
            int smallVal = 1080;
            if (m_resolutionHeight < m_resolutionWidth)
            {
                smallVal = m_resolutionHeight;
            }
            else
            {
                smallVal = m_resolutionWidth;
            }
            // For a 1280x720 device with size 100: 720/1080 × 100 ≈ 66.67, doubled to 133.3 and
            // cast to 133 before conversion.
            float _widget_size = (smallVal / 1080f) * size;

            int smaller = 0;
            if (HotKeySetPanel.Width < HotKeySetPanel.Height)
            {
                smaller = (int)HotKeySetPanel.Width;
            }
            else
            {
                smaller = (int)HotKeySetPanel.Height;
            }
            // Going through the property sets Width and Height together. Later reads of
            // DirectionPressRange return this rounded side.
            DirectionPressRange = switchMobileToPanel(smallVal, (int)(_widget_size * 2), smaller);

            if (!HotKeySetPanel.Children.Contains(PART_DirectionPressRange))
            {
                HotKeySetPanel.Children.Add(PART_DirectionPressRange);
            }

            double _pos_x = Canvas.GetLeft(gw) + gw.Width / 2;
            double _pos_y = Canvas.GetTop(gw) + gw.Height / 2;
            // DirectionPressRange / 2 is integer division, so an odd side such as 133 is offset by
            // 66 and sits half a unit off-centre.
            double _loc_x = _pos_x - DirectionPressRange / 2;
            double _loc_y = _pos_y - DirectionPressRange / 2;
            Canvas.SetLeft(PART_DirectionPressRange, _loc_x);
            Canvas.SetTop(PART_DirectionPressRange, _loc_y);
        }
        /// <summary>
        /// Only Visibility changes here. The square's size and position come from
        /// SetDirectionPressRangeLoc.
        /// </summary>
        public void SetDirectionPressRangeVis(bool isShow)
        {
            if (PART_DirectionPressRange != null)
            {
                if (isShow)
                {
                    PART_DirectionPressRange.Visibility = Visibility.Visible;
                }
                else
                {
                    PART_DirectionPressRange.Visibility = Visibility.Hidden;
                }
            }
        }
        /// <summary>
        /// 方向键-移动控制范围显示
        /// </summary>
        public int DirectionMoveRange
        {
            set
            {
                PART_DirectionMoveRange.Width = value;
                PART_DirectionMoveRange.Height = value;
            }
            get
            {
                // Like the press range, the getter rounds the stored Width with Convert.ToInt32.
                return Convert.ToInt32(PART_DirectionMoveRange.Width);
            }
        }
        /// <summary>
        /// Makes the move-range square exactly the size of widget gw and centres it on the widget.
        /// Eight markers, each sized from size at a 1080 short side like the press range, are then
        /// placed on its corners and edge midpoints.
        /// </summary>
        public void SetDirectionMoveRangeLoc(GameHotKeyGridWidget gw, int size)
        {
            //想要按键的范围映射为1080的大小，再映射为面板大小
            int smallVal = 1080;
            if (m_resolutionHeight < m_resolutionWidth)
            {
                smallVal = m_resolutionHeight;
            }
            else
            {
                smallVal = m_resolutionWidth;
            }
            float _widget_size = (smallVal / 1080f) * size;

            int smaller = 0;
            if (HotKeySetPanel.Width < HotKeySetPanel.Height)
            {
                smaller = (int)HotKeySetPanel.Width;
            }
            else
            {
                smaller = (int)HotKeySetPanel.Height;
            }
            // The square takes the widget's width for both sides, so a widget that is taller than
            // it is wide is not fully covered vertically.
            DirectionMoveRange = (int)gw.Width;
            // Only the markers use size. The square itself follows the widget.
            int dpiSize = switchMobileToPanel(smallVal, (int)(_widget_size * 2), smaller);
            int dpiHalfSize = dpiSize / 2;
            int moveRangeHalfSize = DirectionMoveRange / 2;
            if (!HotKeySetPanel.Children.Contains(PART_DirectionMoveRange))
            {
                HotKeySetPanel.Children.Add(PART_DirectionMoveRange);
            }


            double _pos_x = Canvas.GetLeft(gw) + gw.Width / 2;
            double _pos_y = Canvas.GetTop(gw) + gw.Height / 2;
            double _loc_x = _pos_x - DirectionMoveRange / 2;
            double _loc_y = _pos_y - DirectionMoveRange / 2;
            Canvas.SetLeft(PART_DirectionMoveRange, _loc_x);
            Canvas.SetTop(PART_DirectionMoveRange, _loc_y);

            //安定范围标示
            PART_DMR_LT.Width = dpiSize;
            // The eight markers all share the one converted side dpiSize.
            PART_DMR_LT.Height = dpiSize;

            PART_DMR_T.Width = dpiSize;
            PART_DMR_T.Height = dpiSize;

            PART_DMR_RT.Width = dpiSize;
            PART_DMR_RT.Height = dpiSize;

            PART_DMR_L.Width = dpiSize;
            PART_DMR_L.Height = dpiSize;

            PART_DMR_R.Width = dpiSize;
            PART_DMR_R.Height = dpiSize;

            PART_DMR_LB.Width = dpiSize;
            PART_DMR_LB.Height = dpiSize;

            PART_DMR_B.Width = dpiSize;
            PART_DMR_B.Height = dpiSize;

            PART_DMR_RB.Width = dpiSize;
            PART_DMR_RB.Height = dpiSize;

            // The markers are placed from 0,0 rather than from the widget's panel position, each
            // centred on a point of a square of side DirectionMoveRange. With side 200 and dpiSize
            // 40, LT sits at (−20, −20), T at (80, −20) and RB at (180, 180).
            int loc_x = -dpiHalfSize;
            int loc_y = -dpiHalfSize;
            Canvas.SetLeft(PART_DMR_LT, loc_x);
            Canvas.SetTop(PART_DMR_LT, loc_y);

            loc_x = moveRangeHalfSize - dpiHalfSize;
            loc_y = -dpiHalfSize;
            Canvas.SetLeft(PART_DMR_T, loc_x);
            Canvas.SetTop(PART_DMR_T, loc_y);

            loc_x = DirectionMoveRange - dpiHalfSize;
            loc_y = -dpiHalfSize;
            Canvas.SetLeft(PART_DMR_RT, loc_x);
            Canvas.SetTop(PART_DMR_RT, loc_y);

            loc_x = -dpiHalfSize;
            loc_y = moveRangeHalfSize - dpiHalfSize;
            Canvas.SetLeft(PART_DMR_L, loc_x);
            Canvas.SetTop(PART_DMR_L, loc_y);

            loc_x = DirectionMoveRange - dpiHalfSize;
            loc_y = moveRangeHalfSize - dpiHalfSize;
            Canvas.SetLeft(PART_DMR_R, loc_x);
            Canvas.SetTop(PART_DMR_R, loc_y);

            loc_x = -dpiHalfSize;
            loc_y = DirectionMoveRange - dpiHalfSize;
            Canvas.SetLeft(PART_DMR_LB, loc_x);
            Canvas.SetTop(PART_DMR_LB, loc_y);

            loc_x = moveRangeHalfSize - dpiHalfSize;
            loc_y = DirectionMoveRange - dpiHalfSize;
            Canvas.SetLeft(PART_DMR_B, loc_x);
            Canvas.SetTop(PART_DMR_B, loc_y);

            loc_x = DirectionMoveRange - dpiHalfSize;
            loc_y = DirectionMoveRange - dpiHalfSize;
            Canvas.SetLeft(PART_DMR_RB, loc_x);
            Canvas.SetTop(PART_DMR_RB, loc_y);
        }
        /// <summary>
        /// Only the square's Visibility changes. The markers are not shown or hidden here.
        /// </summary>
        public void SetDirectionMoveRangeVis(bool isShow)
        {
            if (PART_DirectionMoveRange != null)
            {
                if (isShow)
                {
                    PART_DirectionMoveRange.Visibility = Visibility.Visible;
                }
                else
                {
                    PART_DirectionMoveRange.Visibility = Visibility.Hidden;
                }
            }
        }
        /// <summary>
        /// 参考锚点显示（施法位置）
        /// </summary>
        public double AimAnchorRange
        {
            // Setting the value makes the anchor mark a square of that side.
            set
            {
                PART_AimAnchor.Width = value;
                PART_AimAnchor.Height = value;
            }
            get
            {
                // The property is a double, but the getter returns the width rounded to an
                // integer, so fractional sizes come back rounded.
                return Convert.ToInt32(PART_AimAnchor.Width);
            }
        }
        /// <summary>
        /// Slides the anchor mark along one edge of widget gw. offset runs from −maxVal to +maxVal
        /// across the room left once the mark's own size is taken off.
        /// </summary>
        public void SetAimAnchorLoc(GameHotKeyGridWidget gw, double offset, double maxVal, AnchorType anchorType)
        {
            // Subtracting the mark's size keeps the mark inside the widget at both ends of the
            // range.
            double max_w = gw.Width - AimAnchorRange;
            double max_h = gw.Height - AimAnchorRange;
            // Only UP, DOWN, LEFT and RIGHT move the mark. Any other AnchorType leaves it where it
            // was.
            switch (anchorType)
            {
                case AnchorType.UP:
                    {
                        // With widget width 100, mark size 10 and maxVal 50, max_w is 90 and each
                        // step is 0.9. Offset −50 puts the mark at the widget's left edge, 0 at
                        // +45, and +50 at +90.
                        double offsetPN = max_w / (maxVal * 2);
                        double offsetX = Canvas.GetLeft(gw) + max_w / 2 + (offsetPN * offset);
                        double offsetY = Canvas.GetTop(gw);
                        Canvas.SetLeft(PART_AimAnchor, offsetX);
                        Canvas.SetTop(PART_AimAnchor, offsetY);
                        break;
                    }
                case AnchorType.DOWN:
                    {
                        double offsetPN = max_w / (maxVal * 2);
                        double offsetX = Canvas.GetLeft(gw) + max_w / 2 + (offsetPN * offset);
                        double offsetY = Canvas.GetTop(gw) + max_h;
                        Canvas.SetLeft(PART_AimAnchor, offsetX);
                        Canvas.SetTop(PART_AimAnchor, offsetY);
                        break;
                    }
                case AnchorType.LEFT:
                    {
                        double offsetPN = max_h / (maxVal * 2);
                        double offsetX = Canvas.GetLeft(gw);
                        double offsetY = Canvas.GetTop(gw) + max_h / 2 + (offsetPN * offset);
                        Canvas.SetLeft(PART_AimAnchor, offsetX);
                        Canvas.SetTop(PART_AimAnchor, offsetY);
                        break;
                    }
                case AnchorType.RIGHT:
                    {
                        double offsetPN = max_h / (maxVal * 2);
                        double offsetX = Canvas.GetLeft(gw) + max_w;
                        double offsetY = Canvas.GetTop(gw) + max_h / 2 + (offsetPN * offset);
                        Canvas.SetLeft(PART_AimAnchor, offsetX);
                        Canvas.SetTop(PART_AimAnchor, offsetY);
                        break;
                    }
            }
        }
        /// <summary>
        /// This two-axis version places the mark anywhere inside widget gw. Offsets of (0, 0) give
        /// the centre, and ±maxVal on an axis give that axis's edges, with the same scaling as the
        /// edge version.
        /// </summary>
        public void SetAimAnchorLoc(GameHotKeyGridWidget gw, double offsetX, double offsetY, double maxVal)
        {
            double max_w = gw.Width - AimAnchorRange;
            double max_h = gw.Height - AimAnchorRange;
            // Each axis gets its own step, so a non-square widget still maps ±maxVal to its own
            // edges.
            double offsetPNX = max_w / (maxVal * 2);
            double offsetPNY = max_h / (maxVal * 2);
            double exactX = Canvas.GetLeft(gw) + max_w / 2 + (offsetPNX * offsetX);
            double exactY = Canvas.GetTop(gw) + max_h / 2 + (offsetPNY * offsetY);
            Canvas.SetLeft(PART_AimAnchor, exactX);
            Canvas.SetTop(PART_AimAnchor, exactY);
        }
        /// <summary>
        /// The mark is added to the panel on the first call, whether that call shows it or hides
        /// it.
        /// </summary>
        public void SetAimAnchorVis(bool isShow)
        {
            if (!HotKeySetPanel.Children.Contains(PART_AimAnchor))
            {
                HotKeySetPanel.Children.Add(PART_AimAnchor);
            }
            if (PART_AimAnchor != null)
            {
                if (isShow)
                {
                    PART_AimAnchor.Visibility = Visibility.Visible;
                }
                else
                {
                    PART_AimAnchor.Visibility = Visibility.Hidden;
                }
            }
        }
        /// <summary>
        /// Makes the ellipse twice the widget's width and height, centred on the widget.
        /// </summary>
        public void SetAppandEllipseLoc(GameHotKeyGridWidget gw)
        {
            PART_AppandEllipse.Width = gw.Width * 2;
            PART_AppandEllipse.Height = gw.Height * 2;
            // Moving back by half the widget size centres the double-size ellipse. With widget
            // left 100 and width 60, the ellipse spans 70 to 190, around the centre 130.
            double left = Canvas.GetLeft(gw) - gw.Width / 2;
            double top = Canvas.GetTop(gw) - gw.Height / 2;
            Canvas.SetLeft(PART_AppandEllipse, left);
            Canvas.SetTop(PART_AppandEllipse, top);
        }
        /// <summary>
        /// The ellipse is added to the panel on the first call, whether showing or hiding.
        /// </summary>
        public void SetAppandEllipseVis(bool isShow)
        {
            if (!HotKeySetPanel.Children.Contains(PART_AppandEllipse))
            {
                HotKeySetPanel.Children.Add(PART_AppandEllipse);
            }
            if (PART_AppandEllipse != null)
            {
                if (isShow)
                {
                    PART_AppandEllipse.Visibility = Visibility.Visible;
                }
                else
                {
                    PART_AppandEllipse.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// 随机步行范围
        /// </summary>
        public void SetWalkRangerRange(GameHotKeyGridWidget gw, double val)
        {
            // val is a percentage of the widget's width. With width 200 and val 30, the chosen
            // walk circle is 60 across.
            double range = gw.Width / 100 * val;
            // The outer frame is a square of the widget's width. The DEF element below takes the
            // widget's full width and height.
            PART_WalkRanger.Width = gw.Width;
            PART_WalkRanger.Height = gw.Width;

            PART_WalkRanger_DEF.Width = gw.Width;
            PART_WalkRanger_DEF.Height = gw.Height;

            PART_WalkRanger_SET.Width = range;
            PART_WalkRanger_SET.Height = range;

            // The inner parts are placed relative to the outer frame's own size, centred in it.
            Canvas.SetLeft(PART_WalkRanger_CTR, (PART_WalkRanger.Width - 5) / 2);
            Canvas.SetTop(PART_WalkRanger_CTR, (PART_WalkRanger.Height - 5) / 2);

            Canvas.SetLeft(PART_WalkRanger_SET, (PART_WalkRanger.Width - range) / 2);
            Canvas.SetTop(PART_WalkRanger_SET, (PART_WalkRanger.Height - range) / 2);

            // The outer frame starts at the widget's top-left, so the inner parts are centred on
            // the widget when it is square.
            Canvas.SetLeft(PART_WalkRanger, Canvas.GetLeft(gw));
            Canvas.SetTop(PART_WalkRanger, Canvas.GetTop(gw));
        }
        /// <summary>
        /// Adds the walk-range frame to the panel on the first call and then shows or hides it.
        /// </summary>
        public void SetWalkRangerRangeVis(bool isShow)
        {
            if (PART_AimAnchor != null)
            {
                if (!HotKeySetPanel.Children.Contains(PART_WalkRanger))
                {
                    HotKeySetPanel.Children.Add(PART_WalkRanger);
                }
                if (isShow)
                {
                    PART_WalkRanger.Visibility = Visibility.Visible;
                }
                else
                {
                    PART_WalkRanger.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// 寻敌随机范围
        /// </summary>
        public void SetTargetRandomRangeLoc(GameHotKeyGridWidget gw, GameHotKeyForTargetDataModel mode, AnchorType type = AnchorType.NONE)
        {
            //想要按键的范围映射为1080的大小，再映射为面板大小
            int smallVal = 1080;
            if (m_resolutionHeight < m_resolutionWidth)
            {
                smallVal = m_resolutionHeight;
            }
            else
            {
                smallVal = m_resolutionWidth;
            }
            // AreaModeRandomVal is a radius at a 1080 short side, converted like the direction
            // ranges into the marker side dpiSize.
            float _widget_size = (smallVal / 1080f) * mode.AreaModeRandomVal;

            int smaller = 0;
            if (HotKeySetPanel.Width < HotKeySetPanel.Height)
            {
                smaller = (int)HotKeySetPanel.Width;
            }
            else
            {
                smaller = (int)HotKeySetPanel.Height;
            }
            // The frame matches the widget's size and top-left, so the marker offsets below are
            // measured from the widget's corner.
            PART_TargetRandomRange.Width = gw.Width;
            PART_TargetRandomRange.Height = gw.Height;

            int dpiSize = switchMobileToPanel(smallVal, (int)(_widget_size * 2), smaller);
            int dpiHalfSize = dpiSize / 2;
            double moveRangeHalfSizeW = PART_TargetRandomRange.Width / 2;
            double moveRangeHalfSizeH = PART_TargetRandomRange.Height / 2;

            Canvas.SetLeft(PART_TargetRandomRange, Canvas.GetLeft(gw));
            Canvas.SetTop(PART_TargetRandomRange, Canvas.GetTop(gw));

            // A 20-unit inset on every side, 40 in total, gives the span that the anchor values
            // move across. The +20 terms add the inset back.
            double tempW = gw.Width - 40;
            double tempH = gw.Height - 40;

            PART_TAR_CENTER.Width = dpiSize;
            PART_TAR_CENTER.Height = dpiSize;

            PART_TAR_UP.Width = dpiSize;
            PART_TAR_UP.Height = dpiSize;

            PART_TAR_DOWN.Width = dpiSize;
            PART_TAR_DOWN.Height = dpiSize;

            PART_TAR_LEFT.Width = dpiSize;
            PART_TAR_LEFT.Height = dpiSize;

            PART_TAR_RIGHT.Width = dpiSize;
            PART_TAR_RIGHT.Height = dpiSize;

            // Dynamic mode shows a centre marker and four edge markers. Otherwise only the centre
            // marker is placed, at the frame's middle.
            if (mode.IsDynamicMode)
            {
                PART_TAR_UP.Visibility = Visibility.Visible;
                PART_TAR_DOWN.Visibility = Visibility.Visible;
                PART_TAR_LEFT.Visibility = Visibility.Visible;
                PART_TAR_RIGHT.Visibility = Visibility.Visible;
                double ratioW = tempW / 100;
                double ratioH = tempH / 100;

                // Anchor values are percentages of the inset span, measured from its centre, so
                // ±50 reaches the inset edges. With width 240, tempW is 200 and ratioW is 2, so
                // MiddleHor 25 gives 100 + 50 + 20 = 170.
                double offsetX = tempW / 2 + (ratioW * mode.MiddleHor) + 20;
                double offsetY = tempH / 2 + (ratioH * mode.MiddleVer) + 20;

                Canvas.SetLeft(PART_TAR_CENTER, offsetX - dpiHalfSize);
                Canvas.SetTop(PART_TAR_CENTER, offsetY - dpiHalfSize);
                // When the anchor being edited matches, the guide lines are moved through the
                // frame's panel position to the marker's centre, one unit back.
                if (type == AnchorType.MIDDLE)
                {
                    SetPositioningGuidesLoc(Canvas.GetLeft(PART_TargetRandomRange) + offsetX - 1, Canvas.GetTop(PART_TargetRandomRange) + offsetY - 1);
                }

                // The UP marker stays on the top inset line at y = 20 and slides horizontally by
                // UpAnchorVal.
                offsetX = tempW / 2 + (ratioW * mode.UpAnchorVal) + 20;
                offsetY = 20;

                Canvas.SetLeft(PART_TAR_UP, offsetX - dpiHalfSize);
                Canvas.SetTop(PART_TAR_UP, offsetY - dpiHalfSize);
                if (type == AnchorType.UP)
                {
                    SetPositioningGuidesLoc(Canvas.GetLeft(PART_TargetRandomRange) + offsetX - 1, Canvas.GetTop(PART_TargetRandomRange) + offsetY - 1);
                }


                // The DOWN marker stays on the bottom inset line and slides horizontally by
                // DownAnchorVal.
                offsetX = tempW / 2 + (ratioW * mode.DownAnchorVal) + 20;
                offsetY = tempH + 20;

                Canvas.SetLeft(PART_TAR_DOWN, offsetX - dpiHalfSize);
                Canvas.SetTop(PART_TAR_DOWN, offsetY - dpiHalfSize);
                if (type == AnchorType.DOWN)
                {
                    SetPositioningGuidesLoc(Canvas.GetLeft(PART_TargetRandomRange) + offsetX - 1, Canvas.GetTop(PART_TargetRandomRange) + offsetY - 1);
                }


                // The LEFT marker stays on the left inset line and slides vertically by
                // LeftAnchorVal.
                offsetX = 20;
                offsetY = tempH / 2 + (ratioH * mode.LeftAnchorVal) + 20;

                Canvas.SetLeft(PART_TAR_LEFT, offsetX - dpiHalfSize);
                Canvas.SetTop(PART_TAR_LEFT, offsetY - dpiHalfSize);
                if (type == AnchorType.LEFT)
                {
                    SetPositioningGuidesLoc(Canvas.GetLeft(PART_TargetRandomRange) + offsetX - 1, Canvas.GetTop(PART_TargetRandomRange) + offsetY - 1);
                }


                // The RIGHT marker stays on the right inset line and slides vertically by
                // RightAnchorVal.
                offsetX = tempW + 20;
                offsetY = tempH / 2 + (ratioH * mode.RightAnchorVal) + 20;

                Canvas.SetLeft(PART_TAR_RIGHT, offsetX - dpiHalfSize);
                Canvas.SetTop(PART_TAR_RIGHT, offsetY - dpiHalfSize);
                if (type == AnchorType.RIGHT)
                {
                    SetPositioningGuidesLoc(Canvas.GetLeft(PART_TargetRandomRange) + offsetX - 1, Canvas.GetTop(PART_TargetRandomRange) + offsetY - 1);
                }

            }
            else
            {
                // Outside dynamic mode the edge markers are hidden, and the centre marker's
                // Visibility is not changed.
                PART_TAR_UP.Visibility = Visibility.Hidden;
                PART_TAR_DOWN.Visibility = Visibility.Hidden;
                PART_TAR_LEFT.Visibility = Visibility.Hidden;
                PART_TAR_RIGHT.Visibility = Visibility.Hidden;

                // The centre marker sits in the frame's exact middle, so MiddleHor and MiddleVer
                // are ignored in this mode.
                double offsetX = PART_TargetRandomRange.Width / 2;
                double offsetY = PART_TargetRandomRange.Height / 2;

                Canvas.SetLeft(PART_TAR_CENTER, offsetX - dpiHalfSize);
                Canvas.SetTop(PART_TAR_CENTER, offsetY - dpiHalfSize);
            }

        }
        /// <summary>
        /// Shows or hides the target frame. isShowPos false shows the frame without touching the
        /// guides, which then keep their previous visibility.
        /// </summary>
        public void SetTargetRandomRangeVis(bool isShow, bool isShowPos = true)
        {
            if (PART_TargetRandomRange != null)
            {
                if (isShow)
                {
                    if (!HotKeySetPanel.Children.Contains(PART_TargetRandomRange))
                    {
                        HotKeySetPanel.Children.Add(PART_TargetRandomRange);
                    }
                    PART_TargetRandomRange.Visibility = Visibility.Visible;
                    // The guides are shown but not moved here. Their position comes from
                    // SetTargetRandomRangeLoc when an anchor type matches.
                    if(isShowPos) SetPositioningGuidesVis(true);
                }
                else
                {
                    PART_TargetRandomRange.Visibility = Visibility.Hidden;
                    // Hiding the frame always hides the shared guides, whatever isShowPos is.
                    SetPositioningGuidesVis(false);
                }
            }
        }

        /// <summary>
        /// 定位辅助图标
        /// </summary>
        public void SetPositioningGuidesLoc(double x, double y)
        {
            // Only the vertical line's left and the horizontal line's top are set, so the lines
            // cross at (x, y) and keep their other coordinate.
            Canvas.SetLeft(PART_VerLine, x);
            Canvas.SetTop(PART_HorLine, y);
        }
        /// <summary>
        /// Adds both guide lines to the panel when first shown. Hiding only changes their
        /// Visibility.
        /// </summary>
        public void SetPositioningGuidesVis(bool isShow)
        {
            if (PART_HorLine != null && PART_VerLine != null)
            {
                if (isShow)
                {
                    // Each line is checked separately, so a line that is already present is never
                    // added a second time.
                    if (!HotKeySetPanel.Children.Contains(PART_HorLine))
                    {
                        HotKeySetPanel.Children.Add(PART_HorLine);
                    }
                    if (!HotKeySetPanel.Children.Contains(PART_VerLine))
                    {
                        HotKeySetPanel.Children.Add(PART_VerLine);
                    }
                    PART_HorLine.Visibility = Visibility.Visible;
                    PART_VerLine.Visibility = Visibility.Visible;
                }
                else
                {
                    PART_HorLine.Visibility = Visibility.Hidden;
                    PART_VerLine.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Read-only access to the device resolution that every conversion above depends on.
        /// </summary>
        public int GetSetResolutionWidth
        {
            get { return m_resolutionWidth; }
        }

        public int GetSetResolutionHeight
        {
            get { return m_resolutionHeight; }
        }
    }
}
