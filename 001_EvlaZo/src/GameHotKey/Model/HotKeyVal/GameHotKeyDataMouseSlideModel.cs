namespace EvlaZo.GameHotKey.Model.HotKeyVal
{
    /// <summary>
    /// 鼠标滑动: the key with its slide content.
    /// </summary>
    public class GameHotKeyDataMouseSlideModel : GameHotKeyDataBaseModel
    {
        public string MouseSlideContent { get; set; }
    }
}
