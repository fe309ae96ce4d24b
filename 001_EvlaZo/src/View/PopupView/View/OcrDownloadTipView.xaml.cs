using System.Windows.Controls;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// Tells the user that the OCR language data (resource\ocr\*.traineddata) the OCR macro
    /// command needs is missing.
    /// </summary>
    public partial class OcrDownloadTipView : UserControl
    {
        public OcrDownloadTipView()
        {
            InitializeComponent();
        }
    }
}
