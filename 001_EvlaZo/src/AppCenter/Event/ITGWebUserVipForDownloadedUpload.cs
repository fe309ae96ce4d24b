/*
 * Declares a single callback for uploading hotkeys.
 */
namespace EvlaZo.AppCenter.Event
{
    public interface ITGWebUserVipForDownloadedUpload
    {

        void uploadHotkey();
    }
}
