using EvlaZo.Connect.Enum;

namespace EvlaZo.Connect.Model
{
    /// <summary>
    /// The last connection problem of a device card: how it is shown, the tip text for a tip
    /// popup, or the help page code for a web popup.
    /// </summary>
    public class ConnectIssueModel
    {
        public ConnectErrTypeEnum ConnectIssueType { get; set; } = ConnectErrTypeEnum.None;

        public string TipTxtConnectIssue { get; set; } = string.Empty;

        public int? WebCodeConnectIssue { get; set; }
    }
}
