namespace EvlaZo.Common
{
    /// <summary>
    /// The module names log lines are tagged with.
    /// </summary>
    public class SysConstant
    {
        public const string MODULE_VIEW = "View";
    }
}
