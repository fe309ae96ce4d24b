using System.Drawing;

namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 松开: lifts the touch of the press-down step numbered ReleaseUpNumFlag (macro lines), or
    /// the touch at ReleasePos (scripts; Status marks it as still to be released).
    /// </summary>
    public class CommandForReleaseUp
    {
        public string CommandName { get; set; }
        public int ReleaseUpNumFlag { get; set; }
        public Point ReleasePos { get; set; } = Point.Empty;
        public bool Status { get; set; }

        public CommandForReleaseUp()
        {
        }

        public CommandForReleaseUp(string commandName, int releaseUpNumFlag)
        {
            CommandName = commandName;
            ReleaseUpNumFlag = releaseUpNumFlag;
        }
    }
}
