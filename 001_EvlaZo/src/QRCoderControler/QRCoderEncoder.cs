using System;
using System.Collections.Generic;
using System.IO;
using EvlaZo.Common;
using QRCoder;

namespace EvlaZo.QRCoderControler
{
    /// <summary>
    /// The help pages show this computer's addresses as QR codes, one image per address, in the
    /// pages' folder (help/qrcode/ip_N.png, N counting from 0).
    /// </summary>
    public static partial class QRCoderEncoder
    {
        public static string QRCoderDir => Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "help" + Path.DirectorySeparatorChar + "qrcode";

        public static void CreateAllQRCoder(List<string> ips)
        {
            Directory.CreateDirectory(QRCoderDir);
            for (int i = 0; i < ips.Count; i++)
            {
                string file = Path.Combine(QRCoderDir, "ip_" + i + ".png");
                using (QRCodeGenerator generator = new QRCodeGenerator())
                using (QRCodeData data = generator.CreateQrCode(ips[i], QRCodeGenerator.ECCLevel.M))
                {
                    File.WriteAllBytes(file, new PngByteQRCode(data).GetGraphic(10));
                }
            }
        }

        /// <summary>
        /// Images of addresses that are gone are removed before the current ones are written.
        /// </summary>
        public static void RefreshAllQRCoder(List<string> ips)
        {
            try
            {
                if (Directory.Exists(QRCoderDir))
                {
                    foreach (string old in Directory.GetFiles(QRCoderDir, "ip_*.png")) File.Delete(old);
                }
                CreateAllQRCoder(ips);
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(QRCoderEncoder).Name, "", "Refresh QR codes failed. " + e.Message);
            }
        }
    }
}
