namespace EvlaZo.PublicComponents
{
    /// <summary>
    /// The styles of PublicMessageBoxEx: the short notice that hides itself, and the tip panel
    /// the user closes.
    /// </summary>
    public static class PublicMessageBoxExType
    {
        public const int AUTO_HIDE_NOTICE = 0;
        public const int CAN_CLOSE_ON_ACTIVATE = 1;
    }
}
