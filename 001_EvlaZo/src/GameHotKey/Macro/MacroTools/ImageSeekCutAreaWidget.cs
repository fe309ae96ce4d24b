using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using EvlaZo.GameHotKey.DragControl;

namespace EvlaZo.GameHotKey.Macro.MacroTools
{
    /// <summary>
    /// The area the user cuts out of the screen shot for an image-seek macro: a box on the
    /// magnifier canvas with eight resize handles, which moves the dialog's mask with it.
    /// </summary>
    public class ImageSeekCutAreaWidget : Border
    {
        /// <summary>
        /// Fill while a new capture is shown: the green of the dialog's add-area brush.
        /// </summary>
        private static readonly Brush CapturedBrush = new SolidColorBrush(Color.FromArgb(60, 0, 255, 46));

        public GameHotKeyDragDlg DragDlg { get; private set; }

        public CanvasArrangementAdornerCustomize CanvasArrangementAdornerCustomize { get; private set; }

        public ImageSeekCutAreaWidget(GameHotKeyDragDlg dragDlg)
        {
            DragDlg = dragDlg;
            Visibility = Visibility.Collapsed;
            BorderThickness = new Thickness(1);
            BorderBrush = Brushes.LimeGreen;
            Background = Brushes.Transparent;
            CanvasArrangementAdornerCustomize = new CanvasArrangementAdornerCustomize(this, 8, "IMAGE_SEEK", Brushes.LimeGreen);
            Loaded += ImageSeekCutAreaWidget_Loaded;
        }

        /// <summary>
        /// The handles live in the adorner layer, which exists only once the box is in a window.
        /// </summary>
        private void ImageSeekCutAreaWidget_Loaded(object sender, RoutedEventArgs e)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            if (layer != null && VisualTreeHelper.GetParent(CanvasArrangementAdornerCustomize) == null)
            {
                layer.Add(CanvasArrangementAdornerCustomize);
            }
        }

        /// <summary>
        /// Green fill while a new capture is shown, clear otherwise.
        /// </summary>
        public void ChangeBackgroundColor(bool isShow)
        {
            Background = isShow ? CapturedBrush : Brushes.Transparent;
        }
    }
}
