/*
 * Carries one value, the command name set when the step is built, for a 射击模式开关 step.
 */
namespace EvlaZo.GameHotKey.Macro.CommandElement
{
    /// <summary>
    /// 射击模式开关.
    /// </summary>
    public class CommandForShotModeSwitch
    {
        public string CommandName { get; set; }

        public CommandForShotModeSwitch(string commandName)
        {
            CommandName = commandName;
        }
    }
}
