namespace EvlaZo.GameHotKey.Widget
{
    /// <summary>
    /// The aim presets of the aim key; the custom one is the preset picked for the shooting
    /// games the editor knows.
    /// </summary>
    public static class TargetAimMode
    {
        public const int ACT_MODE_CUSTOM = 2;
    }
}
