/*
 * Supplies the QR code image for the app download popup. ChangeQrCodeImage asks
 * GetInstallQRcoderPath for the English or the Chinese image, chosen by Constants.International,
 * and loads it only when that file exists.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using EvlaZo.Common;
using EvlaZo.ViewModel;
using static EvlaZo.QRCoderControler.QRCoderEncoder;

namespace EvlaZo.View.PopupView
{
    public class QRCodeDownLoadAppViewModel : ViewModelBase
    {
        #region Header

        private ImageSource _qrCodeImage;

        #endregion

        #region Properties

        public ImageSource QRCodeImage
        {
            get => _qrCodeImage;
            set
            {
                if(_qrCodeImage != null)
                {
                    _qrCodeImage = null;
                }
                _qrCodeImage = value;                
                OnPropertyChanged();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// 更换二维码图片
        /// </summary>
        public void ChangeQrCodeImage()
        {
            string path = string.Empty;
            if (Constants.International)
            {
                path = GetInstallQRcoderPath("en");
            }
            else
            {
                path = GetInstallQRcoderPath("cn");
            }
            // An empty path or a missing file keeps the previous image and only logs a warning
            // that includes the path.
            if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
            {
                // UriKind.RelativeOrAbsolute accepts the returned path whether it is a full or a
                // relative file path.
                QRCodeImage = new BitmapImage(new Uri(path, UriKind.RelativeOrAbsolute));
            }
            else
            {
                Log.SystemWarning("",GetType().Name , "", "change qr code image not exists...path is " + path);
            }
        }
        #endregion
    }
}
