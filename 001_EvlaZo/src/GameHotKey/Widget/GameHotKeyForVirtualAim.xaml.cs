/*
 * Shows a resizable virtual aim overlay whose shape, stroke thickness and colour can be changed,
 * and keeps those choices in the AimStyle, AimColor and AimThickness properties. The constructor
 * only builds helpers, so Init must be called after the properties are filled in order to draw the
 * stored style, thickness and colour. Radio buttons, the thickness slider and the colour popup
 * change the drawing only when AppCenterConstant.checkIsVip passes for the owning dialog;
 * otherwise the style and thickness controls go back to the stored values. A successful style or
 * thickness edit marks the dialog as changed. A corner-only ArrangementDragUI is added as a child
 * on load and follows this widget's visibility.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Newtonsoft.Json;
using EvlaZo.ViewModel;
using EvlaZo.Common;
using EvlaZo.GameHotKey;
using System.ComponentModel;
using EvlaZo.GameHotKey.Widget.WidgetControl;
using EvlaZo.Resources.Style.Control;
using static EvlaZo.Common.GameHotkeyConstant;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using EvlaZo.GameHotKey.DragControl;

namespace EvlaZo.GameHotKey.Widget
{
    /// <summary>
    /// GameHotKeyForVirtualAim.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyForVirtualAim : GameHotKeyGridWidget
    {
        /// <summary>
        /// Owning dialog; the style, colour and thickness handlers return early when it is null,
        /// while the close and save-state methods call it without a check.
        /// </summary>
        private GameHotKeyDragDlg _hotKeyDlg;

        /// <summary>
        /// Corner handle overlay, kept Hidden until the widget becomes visible.
        /// </summary>
        private ArrangementDragUI _dargBox = null;

        /// <summary>
        /// Geometry converter that parses the VirAimStyle path strings into Path.Data.
        /// </summary>
        TypeConverter _converter = null;

        /// <summary>
        /// Name of the checked style radio button; the switch statements match it against
        /// "_aimStyle1" through "_aimStyle8", and a name that matches none of them leaves the
        /// drawing unchanged.
        /// </summary>
        public string AimStyle { get;set; } = "_aimStyle1";
        /// <summary>
        /// Colour string in a form BrushConverter accepts; Init parses it, so a string it cannot
        /// parse makes Init throw.
        /// </summary>
        public string AimColor { get; set; } = "#FFFFFF";

        /// <summary>
        /// Shared by the path stroke, the centre dot's width and height, and the slider value.
        /// </summary>
        public double AimThickness { get; set; } = 4;

        private Main.VirAimStyleChangePopup _customColor = null;

        /// <summary>
        /// Path markup for the eight styles, numbered to match the digit in the radio button names.
        /// </summary>
        private string VirAimStyle1 = "M10 19L10 1 M19 10L1 10";
        private string VirAimStyle2 = "M 300,300 A 100,100 0 1 1 300,299 Z";
        private string VirAimStyle3 = "M0 10L0 0 M0 30L0 40 M-10 20L-20 20 M10 20L20 20 M 20,20 A 20,20 0 1 1 20,19.9 Z ";
        private string VirAimStyle4 = "M0 10L0 0 M0 30L0 40 M-10 20L-20 20 M10 20L20 20 M 20,20 A 20,20 0 1 1 20,19.9 Z ";
        private string VirAimStyle5 = "M11.8367 19C13.4407 18.6744 14.8929 17.9308 16.0746 16.8878C17.544 15.5909 18.5952 13.8312 19 11.8367M8.16326 19C4.56484 18.2696 1.73044 15.4352 1 11.8367M8.16326 1C6.12154 1.41445 4.32579 2.50623 3.02076 4.03059C2.02574 5.19284 1.31599 6.60656 1 8.16326M11.8367 1C13.8785 1.41445 15.6742 2.50623 16.9792 4.03059C17.9743 5.19284 18.684 6.60656 19 8.16326 M10 5L10 -2 M10 15L10 22 M5 10L-2 10 M15 10L22 10";
        private string VirAimStyle6 = "M17.6631 15.0652C18.5671 13.7008 19.0681 12.1481 19.1662 10.575C19.2881 8.61897 18.7871 6.63136 17.6631 4.93481M15.0656 17.6627C12.0046 19.6907 7.99616 19.6907 4.9352 17.6627M2.33765 4.93481C1.187 6.67158 0.689217 8.71337 0.844307 10.7141C0.962555 12.2395 1.46034 13.741 2.33765 15.0652M4.9352 2.33727C6.67196 1.18661 8.71376 0.688833 10.7144 0.843923C12.2399 0.962171 13.7414 1.45995 15.0656 2.33727 M10 7L10 3 M10 17V13 M7 10H3 M17 10L13 10 M 15,10 A 5,5 0 1 1 15,9.9";
        private string VirAimStyle7 = "M10 7L10 1 M10 19L10 13 M7 10H1 M19 10L13 10";
        private string VirAimStyle8 = "";
        public GameHotKeyForVirtualAim(GameHotKeyDragDlg parent)
        {
            InitializeComponent();
            _hotKeyDlg = parent;
            // Only the corners act as drag handles; the toolbox type string and the white colour
            // constant go to the handle overlay.
            _dargBox = new ArrangementDragUI(this, Direction.CORNERS_ONLY, ToolboxType.VIRAIM.ToString(), TCG_GAME_MEDIA_COLOR_WHITE);
            _dargBox.Visibility = Visibility.Hidden;

            // Passes null for the input widget, so the control is built with only this widget and
            // the dialog.
            this.m_inputCtl = new GameHotKeyInputControl(this, parent, null);

            _converter = TypeDescriptor.GetConverter(typeof(Geometry));

        }
        public  void Init()
        {
            // Applies the stored style and checks its radio button; an unknown name changes
            // nothing.
            ChangeAimStyle(this.AimStyle);
            _virAimPath.StrokeThickness = this.AimThickness;
            _centerPoint.Width = this.AimThickness;
            _centerPoint.Height = this.AimThickness;
            // Moves the slider to the stored thickness so the control shows the loaded value.
            _virAimSlider.Value = this.AimThickness;
            // The centre dot reuses the stroke brush, so the stroke must be set first; the default
            // "#FFFFFF" gives an opaque white brush.
            this._virAimPath.Stroke = (SolidColorBrush)new BrushConverter().ConvertFromString(AimColor); ;
            this._centerPoint.Fill = this._virAimPath.Stroke;
        }
        public void ChangeVirAimColor(SolidColorBrush brush)
        {
            if (null == _hotKeyDlg)
                return;
            // Non-VIP users keep the old colour; AimColor changes only together with the brushes.
            if (!AppCenterConstant.checkIsVip(_hotKeyDlg))
                return;
            this._virAimPath.Stroke = brush;
            this._centerPoint.Fill = brush;
            // Color.ToString gives the #AARRGGBB form, so opaque white becomes "#FFFFFFFF", which
            // BrushConverter reads back in Init.
            this.AimColor = brush.Color.ToString();
        }

       
        private void _editBtn_Click(object sender, RoutedEventArgs e)
        {
            // Opens the advanced settings popup declared in XAML.
            _advSettings.IsOpen = true;
        }

        private void VIRAIM_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can run more than once as the element re-enters the visual tree, so the
            // Contains check keeps the handle overlay from being added twice.
            if (null != this._dargBox)
            {
                if (!this.Children.Contains(this._dargBox))
                    this.Children.Add(this._dargBox);
            }
        }

        private void VIRAIM_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (null != this._dargBox)
            {
                // The handle overlay mirrors this widget's visibility.
                if (this.IsVisible)
                {
                    _dargBox.Visibility = Visibility.Visible;
                }
                else
                {
                    _dargBox.Visibility = Visibility.Hidden;
                }
            }
        }

        private void AimStyleRadioChecked(object sender, RoutedEventArgs e)
        {
            if (null == _hotKeyDlg)
                return;
            // The sender is cast to RadioButtonAimStyleControl, and its Name is used as the style
            // key.
            if (sender != null  && null != _converter)
            {
                RadioButtonAimStyleControl  c =  sender as RadioButtonAimStyleControl;
                if (!AppCenterConstant.checkIsVip(_hotKeyDlg))
                {
                    // For non-VIP users the radio button of the previous AimStyle is checked
                    // again, so the selection snaps back and AimStyle stays the same.
                    ChangeToNoVip(AimStyle);
                }
                else
                {
                    // AimStyle is updated before the switch, so the new name is kept even if no
                    // case matches.
                    AimStyle = c.Name;
                    switch(c.Name)
                    {
                        // Styles 1, 3 and 6 hide the centre dot; the other styles show it.
                        case "_aimStyle1":
                            _centerPoint.Visibility = Visibility.Collapsed;
                            _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle1);
                            _virAimPath.Margin = new Thickness(5);
                            break;
                        case "_aimStyle2":
                            _centerPoint.Visibility = Visibility.Visible;
                            _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle2);
                            _virAimPath.Margin = new Thickness(5);
                            break;
                        case "_aimStyle3":
                            _centerPoint.Visibility = Visibility.Collapsed;
                            _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle3);
                            _virAimPath.Margin = new Thickness(5);
                            break;
                        case "_aimStyle4":
                            _centerPoint.Visibility = Visibility.Visible;
                            _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle4);
                            _virAimPath.Margin = new Thickness(5);
                            break;
                        case "_aimStyle5":
                            _centerPoint.Visibility = Visibility.Visible;
                            _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle5);
                            _virAimPath.Margin = new Thickness(5);
                            break;
                        case "_aimStyle6":
                            _centerPoint.Visibility = Visibility.Collapsed;
                            _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle6);
                            _virAimPath.Margin = new Thickness(5);
                            break;
                        case "_aimStyle7":
                            _centerPoint.Visibility = Visibility.Visible;
                            _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle7);
                            _virAimPath.Margin = new Thickness(5);
                            break;
                        case "_aimStyle8":
                            _centerPoint.Visibility = Visibility.Visible;
                            _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle8);
                            // Style 8 uses a margin of 15 where the other styles use 5.
                            _virAimPath.Margin = new Thickness(15);
                            break;
                    }
                    // Flags the dialog as changed after a VIP style edit.
                    if (null != _hotKeyDlg)
                        _hotKeyDlg.setStateChanged();
                }
              
            }
        }

        /// <summary>
        /// Draws the same shapes as AimStyleRadioChecked but skips the VIP check and also checks
        /// the matching radio button; Init uses it to restore a stored style.
        /// </summary>
        private void ChangeAimStyle(string style)
        {
            switch (style)
            {
                case "_aimStyle1":
                    _centerPoint.Visibility = Visibility.Collapsed;
                    _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle1);
                    _virAimPath.Margin = new Thickness(5);
                    _aimStyle1.IsChecked = true;
                    break;
                case "_aimStyle2":
                    _centerPoint.Visibility = Visibility.Visible;
                    _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle2);
                    _virAimPath.Margin = new Thickness(5);
                    _aimStyle2.IsChecked = true;
                    break;
                case "_aimStyle3":
                    _centerPoint.Visibility = Visibility.Collapsed;
                    _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle3);
                    _virAimPath.Margin = new Thickness(5);
                    _aimStyle3.IsChecked = true;
                    break;
                case "_aimStyle4":
                    _centerPoint.Visibility = Visibility.Visible;
                    _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle4);
                    _virAimPath.Margin = new Thickness(5);
                    _aimStyle4.IsChecked = true;
                    break;
                case "_aimStyle5":
                    _centerPoint.Visibility = Visibility.Visible;
                    _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle5);
                    _virAimPath.Margin = new Thickness(5);
                    _aimStyle5.IsChecked = true;
                    break;
                case "_aimStyle6":
                    _centerPoint.Visibility = Visibility.Collapsed;
                    _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle6);
                    _virAimPath.Margin = new Thickness(5);
                    _aimStyle6.IsChecked = true;
                    break;
                case "_aimStyle7":
                    _centerPoint.Visibility = Visibility.Visible;
                    _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle7);
                    _virAimPath.Margin = new Thickness(5);
                    _aimStyle7.IsChecked = true;
                    break;
                case "_aimStyle8":
                    _centerPoint.Visibility = Visibility.Visible;
                    _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle8);
                    _virAimPath.Margin = new Thickness(15);
                    _aimStyle8.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Only checks the radio button for the given style and leaves the drawing alone, so the UI
        /// returns to the current selection.
        /// </summary>
        private void ChangeToNoVip(string style)
        {
            switch (style)
            {
                case "_aimStyle1":
                    _aimStyle1.IsChecked = true;
                    break;
                case "_aimStyle2":
                    _aimStyle2.IsChecked = true;
                    break;
                case "_aimStyle3":
                    _aimStyle3.IsChecked = true;
                    break;
                case "_aimStyle4":
                    _aimStyle4.IsChecked = true;
                    break;
                case "_aimStyle5":
                    _aimStyle5.IsChecked = true;
                    break;
                case "_aimStyle6":
                    _aimStyle6.IsChecked = true;
                    break;
                case "_aimStyle7":
                    _aimStyle7.IsChecked = true;
                    break;
                case "_aimStyle8":
                    _aimStyle8.IsChecked = true;
                    break;
            }
        }

        private void _edit_Color_Click(object sender, RoutedEventArgs e)
        {
            // A new popup is built on each click and is given both the dialog and this widget.
            _customColor = null;
            _customColor = new Main.VirAimStyleChangePopup(_hotKeyDlg , this);
            // Seeds the colour picker with the current stroke; the cast expects a SolidColorBrush,
            // which is the brush type Init and ChangeVirAimColor set.
            if (null != _virAimPath.Stroke)
            {
                _customColor._colorPicker.SelectedBrush = (SolidColorBrush)_virAimPath.Stroke;
            }
            this._customColor.ShowWnd();
        }

        private void _closeBtn_Click(object sender, MouseButtonEventArgs e)
        {
            _hotKeyDlg.removeWidget(this);
            // Marks the click as handled so it does not bubble to parent elements.
            e.Handled = true;
        }

        private void VirtualAimMouseEnter(object sender, MouseEventArgs e)
        {
            _closeBtn.Visibility = Visibility.Visible;
            
        }
        private void VirtualAimMouseLeave(object sender, MouseEventArgs e)
        {
            _closeBtn.Visibility = Visibility.Collapsed;
        }

        private void VirAimStrokeChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (null == _hotKeyDlg)
                return;
            if (!AppCenterConstant.checkIsVip(_hotKeyDlg))
            {
                // Non-VIP changes are undone by putting the slider back to the stored
                // AimThickness.
                _virAimSlider.Value = AimThickness; ;
            }
            else
            {
                if (null != _virAimPath)
                {
                    // The centre dot is sized to the stroke thickness; a value of 6 gives a 6 by 6
                    // dot and a stroke 6 wide.
                    _virAimPath.StrokeThickness = e.NewValue;
                    _centerPoint.Width = e.NewValue;
                    _centerPoint.Height = e.NewValue;
                    this.AimThickness = e.NewValue;
                    if (null != _hotKeyDlg)
                        _hotKeyDlg.setStateChanged();
                }
            }
          
        }

        /// <summary>
        /// Passes a changed or unchanged flag on to the dialog; it needs a non-null dialog.
        /// </summary>
        public void HotKeySaveStateChanged(bool isChanged)
        {
            if (isChanged)
            {
                _hotKeyDlg.setStateChanged();
            }
            else
            {
                _hotKeyDlg.setStateNoChanged();
            }
        }


        /// <summary>
        /// Takes the maximum size from the arguments but resets the size to 150 by 150 whatever
        /// they are.
        /// </summary>
        public void InitMaxMinSize(int maxW, int maxH)
        {
            this.MaxWidth = maxW;
            this.MaxHeight = maxH;
            this.Width = 150;
            this.Height = 150;
        }

        /// <summary>
        /// Clears the base widget first, then the input control if one exists.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            this.m_inputCtl?.Clear();

        }


    }
}
