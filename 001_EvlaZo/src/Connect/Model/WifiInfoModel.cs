namespace EvlaZo.Connect.Model
{
    /// <summary>
    /// Where a device is reached: its address and one port per channel. The Ma* ports are this
    /// side's (control, screen, receive data; -1 where the mode needs none), the Apk* ports the
    /// phone's. A USB device uses 127.0.0.1 and the forwarded ports.
    /// </summary>
    public class WifiInfoModel
    {
        public string IpAddress { get; set; }

        public int MaControlPort { get; set; }

        public int MaScreenPort { get; set; }

        public int MaReceiveDataPort { get; set; }

        public int ApkControlPort { get; set; }

        public int ApkScreenPort { get; set; }

        public int ApkReceiveDataPort { get; set; }

        public int ApkAudioPort { get; set; }

        public int ApkPort { get; set; }

        public string ApkVersion { get; set; }
    }
}
