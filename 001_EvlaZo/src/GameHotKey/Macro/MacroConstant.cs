using System.Text.RegularExpressions;

namespace EvlaZo.GameHotKey.Macro
{
    /// <summary>
    /// 宏指令常量: the text form of a macro line ("Command arg1 arg2 ..."), the script markers
    /// and the tokens that stand for ';' and ',' in a saved macro string.
    /// </summary>
    public static class MacroConstant
    {
        /// <summary>
        /// 宏指令行逻辑类型
        /// </summary>
        public enum LogicType
        {
            None,
            IfType,
            ElseIfType,
            ElseType,
            LeftCurlyBrace,
            RightCurlyBrace
        }

        /// <summary>
        /// 参数分隔符 (a regular expression for Regex.Split): a space, or a comma as in "Loop,3"
        /// </summary>
        public const string MACRO_COMMAND_SEPARATOR = "[ ,]";
        /// <summary>
        /// 参数分隔符 (plain text)
        /// </summary>
        public const string MACRO_COMMAND_SEPARATOR_SPACE = " ";
        /// <summary>
        /// 指令换行符
        /// </summary>
        public const string MACRO_COMMAND_LINE_BREAK = "\n";

        /// <summary>
        /// Text holding any of these is a script for the JS engine rather than macro lines.
        /// </summary>
        public const string JS_CODE_FLAG_0 = "mapi.";
        public const string JS_CODE_FLAG_1 = "function";
        public const string JS_CODE_FLAG_2 = "import ";

        /// <summary>
        /// A saved macro string is split on ';' and ',', so these stand for them in the text.
        /// </summary>
        public const string JS_CODE_REPALCE_SEMICOLON_DEFUALT = ";";
        public const string JS_CODE_REPALCE_SEMICOLON_FLAG = "&#59#&";
        public const string JS_CODE_REPALCE_COMMA_DEFUALT = ",";
        public const string JS_CODE_REPALCE_COMMA_FLAG = "&#44#&";

        /// <summary>
        /// 整数
        /// </summary>
        public const string regExeNum = "^-?[0-9]+$";

        /// <summary>
        /// 按住指令名前缀
        /// </summary>
        public const string PRESS_DOWN_NAME_STR = "PressDown#";
        /// <summary>
        /// 滑动指令名
        /// </summary>
        public const string SLIDE_LINE_NAME_STR = "SlideLine";

        private static readonly Regex CmdRegex = new Regex(@"^\s*([^\s,/][^\s,]*)(?:[\s,](.*?))?\s*$", RegexOptions.Compiled);

        /// <summary>
        /// Splits one line into the command (group 1) and its arguments (group 2), which follow a
        /// space or a comma; null when the line is blank or a "//" note.
        /// </summary>
        public static Match checkValidCmd(string line)
        {
            if (string.IsNullOrEmpty(line))
            {
                return null;
            }
            Match match = CmdRegex.Match(line);
            return match.Success ? match : null;
        }
    }
}
