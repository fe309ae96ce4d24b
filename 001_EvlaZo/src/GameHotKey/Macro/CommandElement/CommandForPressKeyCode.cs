namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 按键: presses the mapped key whose code is KeyCodeStr.
    /// </summary>
    public class CommandForPressKeyCode
    {
        public string KeyCodeStr { get; set; }

        public CommandForPressKeyCode(string keyCodeStr)
        {
            KeyCodeStr = keyCodeStr;
        }

        public override string ToString()
        {
            return KeyCodeStr;
        }
    }
}
