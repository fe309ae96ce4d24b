namespace EvlaZo.GameHotKey.Model.HotKeyVal
{
    /// <summary>
    /// 开火键: position only.
    /// </summary>
    public class GameHotKeyDataFireModel : GameHotKeyDataBaseModel
    {
    }
}
