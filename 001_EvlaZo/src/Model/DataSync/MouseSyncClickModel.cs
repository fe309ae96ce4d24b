/*
 * Mouse click sync message: a MouseSyncModel tagged CLICK carrying x, y, e, rw and rh exactly as
 * passed in. The MainControlWnd reference starts null and is left for the caller to set.
 */
using Newtonsoft.Json;
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class MouseSyncClickModel : MouseSyncModel
    {
        public DevicesMainWindow? MainControlWnd { get; set; }
        public int x { get; set; }
        public int y { get; set; }
        public int e { get; set; }
        public int rw { get; set; }
        public int rh { get; set; }

        public MouseSyncClickModel(int x, int y, int e, int rw, int rh) : base(MOUSE_SYNC_ITEM.CLICK)
        {
            this.x = x;
            this.y = y;
            this.e = e;
            this.rw = rw;
            this.rh = rh;
        }
    }
}
