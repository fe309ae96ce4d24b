namespace EvlaZo.GameHotKey.Model.HotKeyVal
{
    /// <summary>
    /// 宏按键: the key with its macro script.
    /// </summary>
    public class GameHotKeyDataMacroModel : GameHotKeyDataBaseModel
    {
        public string MacroContent { get; set; }
    }
}
