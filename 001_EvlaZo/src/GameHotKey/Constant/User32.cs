namespace EvlaZo.GameHotKey.Constant
{
    /// <summary>
    /// The Windows virtual-key codes the key constants are built from.
    /// </summary>
    public static class User32
    {
        public enum VK
        {
            TAB = 0x09,
            ALT = 0x12,
            E = 0x45,
            M = 0x4D,
            Q = 0x51
        }
    }
}
