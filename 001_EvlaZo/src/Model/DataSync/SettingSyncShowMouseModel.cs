/*
 * Setting sync message tagged SHOW_MOUSE; it carries isout and drag flags, x and y, and rw and rh,
 * all as passed to the constructor.
 */
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class SettingSyncShowMouseModel : SettingSyncModel
    {
        /// <summary>
        /// This hides the base class MainControlWnd of the same name, so which property a caller
        /// reads depends on the static type of its reference.
        /// </summary>
        public DevicesMainWindow? MainControlWnd { get; set; }
        public bool isout { get; set; }
        public bool drag { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public int rw { get; set; }
        public int rh { get; set; }

        public SettingSyncShowMouseModel(bool isout, bool drag, int x, int y, int rw, int rh) : base(SETTING_SYNC_ITEM.SHOW_MOUSE)
        {
            this.isout = isout;
            this.drag = drag;
            this.x = x;
            this.y = y;
            this.rw = rw;
            this.rh = rh;
        }
    }
}
