/*
 * Hands each page call unchanged to the one ConnectHelp given at construction, which does the
 * work; only the quick-screen connection name carries data, returned as a string or saved from the
 * page's text.
 */
namespace EvlaZo.Main.Help
{
    /// <summary>
    /// The object the connect-help pages reach as "CefSharpRequest": their calls go on to ConnectHelp.
    /// </summary>
    public class ConnectHelpCallBackHandler
    {
        /// <summary>
        /// Readonly, so every page call reaches the same ConnectHelp.
        /// </summary>
        private readonly ConnectHelp connectHelp;

        public ConnectHelpCallBackHandler(ConnectHelp connectHelp)
        {
            this.connectHelp = connectHelp;
        }

        public void echoIPAndPwd()
        {
            connectHelp.echoIPAndPwd();
        }

        public void refreshHDMIBroadcastData()
        {
            connectHelp.RefreshHDMIBroadcastData();
        }

        public string getQuickScreenConnName()
        {
            return connectHelp.GetQuickScreenConnName();
        }

        public void saveQuickScreenConnName(string content)
        {
            connectHelp.SaveQuickScreenConnName(content);
        }
    }
}
