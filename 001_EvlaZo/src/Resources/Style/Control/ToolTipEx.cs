/*
 * Extends ToolTip with a ToolTipStyles mode and a corner radius for a style to bind to. The static
 * constructor makes WPF look up a default style keyed to ToolTipEx.
 */
using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.Resources.Style.Control
{
    public class ToolTipEx : ToolTip
    {
        #region Dependency Properties
        #endregion

        #region Callback Event

        #endregion

        #region Static constructor
        static ToolTipEx()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolTipEx), new FrameworkPropertyMetadata(typeof(ToolTipEx)));
        }
        #endregion

        #region Properties

        #endregion
        /// <summary>
        /// Nothing in this class branches on these values; they are only stored in ToolTipType.
        /// </summary>
        public enum ToolTipStyles
        {
            Normol,
            Gif,
            Link,
            Image
        }

        /// <summary>
        /// A tooltip that never sets ToolTipType reports Normol.
        /// </summary>
        public static readonly DependencyProperty ToolTipTypeProperty = DependencyProperty.Register("ToolTipType", typeof(ToolTipStyles), typeof(ToolTipEx), new PropertyMetadata(ToolTipStyles.Normol));

        /// <summary>
        /// The default radius is zero on every corner.
        /// </summary>
        public static readonly DependencyProperty ToolTipCornerRadiusProperty = DependencyProperty.Register("ToolTipCornerRadius", typeof(CornerRadius), typeof(ToolTipEx), new PropertyMetadata(new CornerRadius(0, 0, 0, 0)));

        public ToolTipStyles ToolTipType
        {
            get { return (ToolTipStyles)GetValue(ToolTipTypeProperty); }
            set { SetValue(ToolTipTypeProperty, value); }
        }

        public CornerRadius ToolTipCornerRadius
        {
            get { return (CornerRadius)GetValue(ToolTipCornerRadiusProperty); }
            set { SetValue(ToolTipCornerRadiusProperty, value); }
        }
    }
}
