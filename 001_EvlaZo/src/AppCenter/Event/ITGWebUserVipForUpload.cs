/*
 * Declares a single callback for uploading a user's hotkeys.
 */
namespace EvlaZo.AppCenter.Event
{
    public interface ITGWebUserVipForUpload
    {

        void uploadUserHotkey();
    }
}
