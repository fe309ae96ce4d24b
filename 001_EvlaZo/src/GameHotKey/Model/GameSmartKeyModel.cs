namespace EvlaZo.GameHotKey.Model
{
    /// <summary>
    /// 智能按键映射: the key's Chinese and English names, its label and its macro.
    /// </summary>
    public class GameSmartKeyModel
    {
        public string CnName { get; set; }

        public string EnName { get; set; }

        public string Label { get; set; }

        public string Macro { get; set; }
    }
}
