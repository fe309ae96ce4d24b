using System;
using System.IO;
using QRCoder;
using EvlaZo.Common;
using EvlaZo.Http.Client;

namespace EvlaZo.QRCoderControler
{
    /// <summary>
    /// The QR code that leads a phone to the download of the phone app. The rest of this class
    /// (the connection QR codes) stands beside it.
    /// </summary>
    public static partial class QRCoderEncoder
    {
        /// <summary>
        /// Gives the PNG of the app-download QR code for the language ("cn" or "en"), writing it
        /// under the temp folder the first time; empty when it cannot be written.
        /// </summary>
        public static string GetInstallQRcoderPath(string lang)
        {
            try
            {
                string folder = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "qrcoder";
                string path = folder + Path.DirectorySeparatorChar + "install_app_" + lang + ".png";
                if (File.Exists(path)) return path;
                string url = "en".Equals(lang) ? HttpClientUrl.DOWNLOAD_ADDRESS_APK_PREFIX_INTERNATIONAL : HttpClientUrl.DOWNLOAD_ADDRESS_APK_PREFIX_CHINA;
                Directory.CreateDirectory(folder);
                using (QRCodeGenerator generator = new QRCodeGenerator())
                using (QRCodeData data = generator.CreateQrCode(url, QRCodeGenerator.ECCLevel.Q))
                {
                    File.WriteAllBytes(path, new PngByteQRCode(data).GetGraphic(10));
                }
                return path;
            }
            catch (Exception e)
            {
                Log.SystemErr("", typeof(QRCoderEncoder).Name, "", "create install qr code err..." + e.Message);
                return string.Empty;
            }
        }
    }
}
