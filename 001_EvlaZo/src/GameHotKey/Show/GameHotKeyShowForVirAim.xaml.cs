/*
 * Draws a configurable aim marker: a Path element whose geometry, stroke width and colour come
 * from public properties, plus a separate centre-point element that can be shown or hidden.
 * Callers set AimStyle, AimColor and AimThickness first and then call Init, which reads them once;
 * changing a property later has no visible effect until Init runs again. Init picks the geometry
 * through ChangeAimStyle, which maps a style key to one of the path-markup strings below and
 * parses it with the converter created in the constructor.
 */
using System.Windows.Controls;
using System.ComponentModel;
using System;
using System.Windows;
using System.Windows.Media;

namespace EvlaZo.GameHotKey.Show
{
    /// <summary>
    /// GameHotKeyShowForVirAim.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyShowForVirAim : UserControl
    {
        /// <summary>
        /// Converter for Geometry, obtained in the constructor and reused by every ChangeAimStyle
        /// call to parse path markup strings into geometry.
        /// </summary>
        private TypeConverter _converter = null;
        /// <summary>
        /// Style key matched against the cases in ChangeAimStyle; a key with no matching case
        /// leaves the current geometry, margin and centre-point visibility unchanged.
        /// </summary>
        public string AimStyle { get; set; } = "_aimStyle1";
        /// <summary>
        /// Colour text parsed by BrushConverter in Init, so any form that converter accepts works,
        /// such as this eight-digit hex value with alpha first.
        /// </summary>
        public string AimColor { get; set; } = "#FFFFFFFF";
        /// <summary>
        /// Used both as the path stroke width and as the centre point's width and height; with 4
        /// the marker lines are 4 units thick and the dot is 4 by 4.
        /// </summary>
        public double AimThickness { get; set; } = 4;
        /// <summary>
        /// Path markup strings in WPF geometry syntax, one per style case in ChangeAimStyle.
        /// </summary>
        private string VirAimStyle1 = "M10 19L10 1 M19 10L1 10";

        private string VirAimStyle2 = "M 300,300 A 100,100 0 1 1 300,299 Z";
        private string VirAimStyle3 = "M0 10L0 0 M0 30L0 40 M-10 20L-20 20 M10 20L20 20 M 20,20 A 20,20 0 1 1 20,19.9 Z ";

        private string VirAimStyle4 = "M0 10L0 0 M0 30L0 40 M-10 20L-20 20 M10 20L20 20 M 20,20 A 20,20 0 1 1 20,19.9 Z ";

        private string VirAimStyle5 = "M11.8367 19C13.4407 18.6744 14.8929 17.9308 16.0746 16.8878C17.544 15.5909 18.5952 13.8312 19 11.8367M8.16326 19C4.56484 18.2696 1.73044 15.4352 1 11.8367M8.16326 1C6.12154 1.41445 4.32579 2.50623 3.02076 4.03059C2.02574 5.19284 1.31599 6.60656 1 8.16326M11.8367 1C13.8785 1.41445 15.6742 2.50623 16.9792 4.03059C17.9743 5.19284 18.684 6.60656 19 8.16326 M10 5L10 -2 M10 15L10 22 M5 10L-2 10 M15 10L22 10";

        private string VirAimStyle6 = "M17.6631 15.0652C18.5671 13.7008 19.0681 12.1481 19.1662 10.575C19.2881 8.61897 18.7871 6.63136 17.6631 4.93481M15.0656 17.6627C12.0046 19.6907 7.99616 19.6907 4.9352 17.6627M2.33765 4.93481C1.187 6.67158 0.689217 8.71337 0.844307 10.7141C0.962555 12.2395 1.46034 13.741 2.33765 15.0652M4.9352 2.33727C6.67196 1.18661 8.71376 0.688833 10.7144 0.843923C12.2399 0.962171 13.7414 1.45995 15.0656 2.33727 M10 7L10 3 M10 17V13 M7 10H3 M17 10L13 10 M 15,10 A 5,5 0 1 1 15,9.9";
        private string VirAimStyle7 = "M10 7L10 1 M10 19L10 13 M7 10H1 M19 10L13 10";
        private string VirAimStyle8 = "";

        public GameHotKeyShowForVirAim()
        {
            InitializeComponent();
            // Must run before Init or ChangeAimStyle, since both parse geometry through this
            // converter.
            _converter = TypeDescriptor.GetConverter(typeof(System.Windows.Media.Geometry));
        }

        /**
         * 初始化
         */
        public void Init()
        {
            // Steps run in order and any exception is caught and dropped, so if one step throws,
            // the earlier steps stay applied and the later ones are skipped.
            try
            {
                ChangeAimStyle(AimStyle);
                _virAimPath.StrokeThickness = AimThickness;
                _centerPoint.Width = AimThickness;
                _centerPoint.Height = AimThickness;
                // The stroke must be set before the next line, because the centre point takes the
                // same Brush instance so both parts share one colour.
                _virAimPath.Stroke = (Brush)new BrushConverter().ConvertFromString(AimColor);
                _centerPoint.Fill = _virAimPath.Stroke;
            }
            catch (Exception e) { }
        }

        /**
         * 修改为瞄准标记
         */
        void ChangeAimStyle(string style)
        {
            // Each case sets three things together: whether the centre point shows, the path
            // geometry and the path margin; Hidden still keeps the centre point's layout space,
            // unlike Collapsed.
            switch (style)
            {
                case "_aimStyle1":
                    _centerPoint.Visibility = Visibility.Hidden;
                    _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle1);
                    _virAimPath.Margin = new Thickness(5);
                    break;

                case "_aimStyle2":
                    _centerPoint.Visibility = Visibility.Visible;
                    _virAimPath.Data = (Geometry)_converter.ConvertFromString(VirAimStyle2);
                    _virAimPath.Margin = new Thickness(5);
                    break;
                case "_aimStyle3":
                    _centerPoint.Visibility = Visibility.Hidden;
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
                    _centerPoint.Visibility = Visibility.Hidden;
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
                    // This style alone uses a margin of 15 instead of 5, leaving more space around
                    // the path.
                    _virAimPath.Margin = new Thickness(15);
                    break;
            }
        }
    }
}
