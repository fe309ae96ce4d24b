namespace EvlaZo.Windows
{
    /// <summary>
    /// One piece of a popup's message: plain text (Str), or an address shown as a link that opens
    /// it (Url).
    /// </summary>
    public class LinkMsg
    {
        public LinkMsgType Type { get; set; }

        public string Message { get; set; }
    }
}
