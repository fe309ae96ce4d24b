/*
 * Mouse wheel sync message carrying e, a point, and rw and rh, plus an optional main control
 * window reference that the constructor leaves null.
 */
using Newtonsoft.Json;
using static EvlaZo.Common.Constants;
using EvlaZo.GameHotKey.Model;

namespace EvlaZo.Model.DataSync
{
    public class MouseSyncWheelModel : MouseSyncModel
    {
        public DevicesMainWindow? MainControlWnd { get; set; }
        public int e { get; set; }
        public XYPoint p { get; set; }
        public int rw { get; set; }
        public int rh { get; set; }
        public MouseSyncWheelModel(int e, XYPoint p, int rw, int rh) : base(MOUSE_SYNC_ITEM.CLICK)
        {
            this.e = e;
            // A new XYPoint is built from p's fields rather than keeping the caller's object, so p
            // must be non-null here.
            this.p = new XYPoint(p.EventType, p.X, p.Y, p.Delay);
            this.rw = rw;
            this.rh = rh;
        }
    }
}
