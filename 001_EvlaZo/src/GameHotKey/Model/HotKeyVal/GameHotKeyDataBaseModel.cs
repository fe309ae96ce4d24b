namespace EvlaZo.GameHotKey.Model.HotKeyVal
{
    /// <summary>
    /// One key as saved: key code, location type, the point on the phone and the box on the panel.
    /// </summary>
    public class GameHotKeyDataBaseModel
    {
        public string KeyCode { get; set; }

        public string KeyLocType { get; set; }

        public int KeyMobileX { get; set; }

        public int KeyMobileY { get; set; }

        public int KeyUIX { get; set; }

        public int KeyUIY { get; set; }

        public int KeyUIW { get; set; }

        public int KeyUIH { get; set; }

        public bool KeySync { get; set; }
    }
}
