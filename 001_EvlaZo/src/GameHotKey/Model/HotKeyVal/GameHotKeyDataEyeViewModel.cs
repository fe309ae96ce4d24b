namespace EvlaZo.GameHotKey.Model.HotKeyVal
{
    /// <summary>
    /// 屏息/小眼睛: the key with its move speed and re-press delay.
    /// </summary>
    public class GameHotKeyDataEyeViewModel : GameHotKeyDataBaseModel
    {
        public int MoveSpeed { get; set; }

        public string RePressEyeDelay { get; set; }
    }
}
