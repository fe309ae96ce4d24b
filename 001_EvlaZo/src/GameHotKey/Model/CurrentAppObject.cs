namespace EvlaZo.GameHotKey.Model
{
    /// <summary>
    /// The app in the phone's foreground that the game keys are for, and the phone it runs on.
    /// </summary>
    public class CurrentAppObject
    {
        private string appName;
        private string packName;
        private string serial;

        public CurrentAppObject(string appName, string packName)
        {
            this.appName = appName;
            this.packName = packName;
        }

        public string getAppName()
        {
            return appName;
        }

        public string getPackName()
        {
            return packName;
        }

        public void setPackName(string packName)
        {
            this.packName = packName;
        }

        public string getSerial()
        {
            return serial;
        }

        public void setSerial(string serial)
        {
            this.serial = serial;
        }
    }
}
