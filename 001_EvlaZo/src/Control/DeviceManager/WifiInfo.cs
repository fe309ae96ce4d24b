/*
 * Plain data holder for a networked device: its IP address, app version and serial, a screen mode,
 * and seven integer port numbers, all as settable properties with no logic.
 */
namespace EvlaZo.Control.DeviceManager
{
    public class WifiInfo
    {
        public string ipAddress { get; set; }

        public string apkVersion { get; set; }

        public string devSerial { get; set; }

        public int screenMode { get; set; }

        public int maControlPort { get; set; }

        public int apkControlPort { get; set; }

        public int screenPort { get; set; }

        public int dataPort { get; set; }

        public int audioPort { get; set; }

        public int appPort { get; set; }

        public int appDataPort { get; set; }
    }
}
