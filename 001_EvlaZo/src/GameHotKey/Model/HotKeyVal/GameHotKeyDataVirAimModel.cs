namespace EvlaZo.GameHotKey.Model.HotKeyVal
{
    /// <summary>
    /// 虚拟准星: position with style, thickness and colour.
    /// </summary>
    public class GameHotKeyDataVirAimModel : GameHotKeyDataBaseModel
    {
        public string VirAimStyle { get; set; }

        public int VirAimThickness { get; set; }

        public string VirAimColor { get; set; }
    }
}
