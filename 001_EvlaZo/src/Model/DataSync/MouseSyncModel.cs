/*
 * Base for the mouse sync messages; it holds only the MOUSE_SYNC_ITEM tag, which the constructor
 * takes from the subclass.
 */
using Newtonsoft.Json;
using static EvlaZo.Common.Constants;

namespace EvlaZo.Model.DataSync
{
    public class MouseSyncModel
    {
        public MOUSE_SYNC_ITEM item { get; set; }
        public MouseSyncModel(MOUSE_SYNC_ITEM item)
        {
            this.item = item;
        }
    }

}
