using System.Drawing;

namespace EvlaZo.GameHotKey.Sender
{
    /// <summary>
    /// The aim settings read at aim init: the reset (lift) mode, whether the touch goes back at
    /// the boundary, and the phone point the aim starts from.
    /// </summary>
    public class SendDataCache
    {
        public int AimResetModeDefault { get; set; }

        public bool AimBackModeDefault { get; set; }

        public Point AimMobileStartPosDefault { get; set; }
    }
}
