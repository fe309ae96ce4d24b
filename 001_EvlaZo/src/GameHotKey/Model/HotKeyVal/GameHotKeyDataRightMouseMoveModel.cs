/*
 * Adds inertia, speed and resume options to the base key; RightMoveToKeepKey is plain text, not a
 * key record.
 */
namespace EvlaZo.GameHotKey.Model.HotKeyVal
{
    /// <summary>
    /// 右键走位.
    /// </summary>
    public class GameHotKeyDataRightMouseMoveModel : GameHotKeyDataBaseModel
    {
        public int RightMoveInertia { get; set; }

        public int RightMoveSpeed { get; set; }

        public string RightMoveToKeepKey { get; set; }

        public bool RightMoveResume { get; set; }

        public bool RightMoveComFlag { get; set; }
    }
}
