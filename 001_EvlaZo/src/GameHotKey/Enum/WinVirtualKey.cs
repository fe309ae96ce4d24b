namespace EvlaZo.GameHotKey.Enum
{
    /// <summary>
    /// Windows virtual-key codes of the keys the keyboard handler treats on its own.
    /// </summary>
    public enum WinVirtualKey
    {
        VK_RETURN = 0x0D,
        VK_CONTROL = 0x11,
        VK_INSERT = 0x2D,
        VK_DELETE = 0x2E,
        VK_V = 0x56
    }
}
