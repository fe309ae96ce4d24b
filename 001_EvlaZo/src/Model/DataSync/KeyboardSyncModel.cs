/*
 * Carries one keyboard sync payload: a 400-slot int array of positions, SendPosListLength saying
 * how many slots are in use, rw and rh set by the constructor, and an optional main control
 * window.
 */
using Newtonsoft.Json;

namespace EvlaZo.Model.DataSync
{
    public class KeyboardSyncModel
    {
        public DevicesMainWindow? MainControlWnd { get; set; }
        public int SendPosListLength { get; set; }
        public int[] SendPosList { get; set; } = new int[400];
        public int rw { get; set; }
        public int rh { get; set; }
        public KeyboardSyncModel(int rw, int rh)
        {
            this.rw = rw;
            this.rh = rh;
        }
    }
}
