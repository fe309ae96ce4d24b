using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvlaZo.GameHotKey.Widget.PublicWidget
{
    /// <summary>
    /// The key box of a key widget: shows the bound key, takes the keyboard focus while a key is
    /// being set, and draws the one-key mouse styles through _imageStyle_1/_imageStyle_2.
    /// </summary>
    public partial class PublicHotKeyForInputWidget : Grid
    {
        private string _flag;

        public PublicHotKeyForInputWidget()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The kind of key widget this box belongs to (DEFAULT, MACRO, AIM...). Unless set, it is
        /// the x:Name of the key widget holding the box, which is the widget's tool box name.
        /// </summary>
        public string Flag
        {
            get
            {
                if (_flag != null)
                {
                    return _flag;
                }
                DependencyObject parent = this;
                while (parent != null && !(parent is GameHotKeyGridWidget))
                {
                    parent = LogicalTreeHelper.GetParent(parent) ?? VisualTreeHelper.GetParent(parent);
                }
                return (parent as GameHotKeyGridWidget)?.Name;
            }
            set { _flag = value; }
        }

        /// <summary>
        /// The hidden text box that takes the focus while the key is set.
        /// </summary>
        public TextBox GetSetInputTextBox => _setInputTextBox;

        public Brush BackGroundColor
        {
            get { return _border.Background; }
            set { _border.Background = value; }
        }

        public void SetInputText(string text)
        {
            _input.Text = text;
        }

        /// <summary>
        /// Colours the box's border and the mouse style drawn in it.
        /// </summary>
        public void ChangeImageBorderColor(Brush brush)
        {
            _border.BorderBrush = brush;
            _imageDrawing_1.Brush = brush;
        }
    }
}
