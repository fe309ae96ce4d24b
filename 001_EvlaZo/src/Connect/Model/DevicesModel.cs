using EvlaZo.Connect.Enum;

namespace EvlaZo.Connect.Model
{
    /// <summary>
    /// One connected phone: how it is connected, what the device manager read from it, and the
    /// picture and resolution the screen client reports.
    /// </summary>
    public class DevicesModel
    {
        public string DevSerial { get; set; }

        public string DevIMEI { get; set; }

        public string DevName { get; set; }

        public string DevAlias { get; set; }

        public string DevMMS { get; set; }

        public int DevIndex { get; set; }

        public DevicesConnectTypesEnum DevConnectTypesEnum { get; set; }

        public bool DevIsConnected { get; set; }

        /// <summary>
        /// The device's setting that allows connecting it over ADB TCP/IP.
        /// </summary>
        public bool TcpIpEnable { get; set; }

        /// <summary>
        /// Connection ports for a Wi-Fi (or shared screen) connection.
        /// </summary>
        public WifiInfoModel DevWifiInfoModel { get; set; }

        /// <summary>
        /// Forwarded ports on 127.0.0.1 for a USB connection.
        /// </summary>
        public WifiInfoModel DevUsbInfoModel { get; set; }

        public int[] DevForwardPort { get; set; }

        public string DevIP { get; set; }

        public string DevVid { get; set; }

        public string DevPid { get; set; }

        public string DevModel { get; set; }

        public string DevManufacturer { get; set; }

        public string DevBrand { get; set; }

        public string DevSDKVersion { get; set; }

        public string DevProperties { get; set; }

        public string DevKernelVersion { get; set; }

        public string DevProductName { get; set; }

        public string DevFilePath { get; set; }

        public string DevStoragePath { get; set; }

        public int DevWidth { get; set; }

        public int DevHeight { get; set; }

        public int PicWidth { get; set; }

        public int PicHeight { get; set; }

        public int DevAngle { get; set; }

        public int[] ResolutionList { get; set; }

        public int ResolutionWidth { get; set; }

        public int ResolutionHeight { get; set; }

        public bool DevSupportMultiTouch { get; set; }

        public string EncoderType { get; set; }

        /// <summary>
        /// How long the connection took, in the units of the main window's time stamps.
        /// </summary>
        public long ConnectTime { get; set; }
    }
}
