namespace EvlaZo.GameHotKey.Model.HotKeyVal
{
    /// <summary>
    /// 连点器: the key with its click delay in ms.
    /// </summary>
    public class GameHotKeyDataConnectorModel : GameHotKeyDataBaseModel
    {
        public int Delay { get; set; }
    }
}
