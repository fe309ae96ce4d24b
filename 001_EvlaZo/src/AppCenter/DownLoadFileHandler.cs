using CefSharp;

namespace EvlaZo.AppCenter
{
    /// <summary>
    /// Download handler set on every page browser, so a file a page offers goes through the
    /// browser's own save prompt rather than being dropped. The embedded browser raises the
    /// download callbacks; this program adds nothing to them.
    /// </summary>
    public class DownLoadFileHandler : IDownloadHandler
    {
    }
}
