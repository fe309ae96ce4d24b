/*
 * Holds the sliding controller passed to its constructor and exposes it as a public field.
 */
using EvlaZo.GameHotKey.Controller;

namespace EvlaZo.GameHotKey.Handler
{
    public class GameViewSlidingHandler
    {
        public GameViewSlidingController _azimuthSlidingCtl;

        public GameViewSlidingHandler(GameViewSlidingController azimuthSlidingCtl)
        {
            this._azimuthSlidingCtl = azimuthSlidingCtl;
        }
    }
}
