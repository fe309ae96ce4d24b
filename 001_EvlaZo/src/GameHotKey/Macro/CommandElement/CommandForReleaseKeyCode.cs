namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// Releases the mapped key whose code is KeyCodeStr; Status marks it as still pressed.
    /// </summary>
    public class CommandForReleaseKeyCode
    {
        public string KeyCodeStr { get; set; }
        public bool Status { get; set; }

        public CommandForReleaseKeyCode(string keyCodeStr)
        {
            KeyCodeStr = keyCodeStr;
        }
    }
}
