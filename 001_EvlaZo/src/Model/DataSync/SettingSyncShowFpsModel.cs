/*
 * Setting sync message tagged SHOW_FPS; it carries a single fps value set by the constructor.
 */
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class SettingSyncShowFpsModel : SettingSyncModel
    {
        public int fps { get; set; } = 0;

        public SettingSyncShowFpsModel(int fps) : base(SETTING_SYNC_ITEM.SHOW_FPS)
        {
            this.fps = fps;
        }
    }
}
