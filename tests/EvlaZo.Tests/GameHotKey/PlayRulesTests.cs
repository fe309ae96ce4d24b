using EvlaZo.Control.GameHotKey.Control;
using EvlaZo.GameHotKey.Controller.Helper;
using Xunit;

namespace EvlaZo.Tests.GameHotKey
{
    /// <summary>
    /// Rules of the mapping at play that hold without the device window (GameControlMode, the
    /// controllers and GameHotkeyConstant need WPF and cannot load under Mono).
    /// </summary>
    public class PlayRulesTests
    {
        [Fact]
        public void AimTouchIsRePressedOnlyOnceItLeavesTheAimRange()
        {
            // The aim sender builds the range round the aim point from the range's width and
            // height; a touch on the edge stays, a touch past it is lifted and pressed again.
            var range = new EllipseF(1000, 500, 40, 20);
            Assert.True(range.Contains(1040, 500));
            Assert.True(range.Contains(1000, 480));
            Assert.True(range.IsOutside(1000, 470));
            Assert.False(range.IsOutside(1030, 500));
            Assert.True(range.IsOutside(1030, 515));
        }

        [Fact]
        public void GunPressLeavesOutMalformedSectionsAndKeepsALoadedProfile()
        {
            var gunPress = new GameControlGunPress(null);
            // A rate that is no number, a count under 1 and a section without a count are all
            // dropped: nothing is left to pull, so holding fire starts no pull.
            gunPress.Refresh("ak", 20, "x,3;5,0;7;", 1, false);
            gunPress.Start(true);
            Assert.False(gunPress.IsRunning);

            // The same profile with the same delay and ratio keeps what it loaded.
            gunPress.Refresh("ak", 20, "5,2", 1, false);
            gunPress.Start(true);
            Assert.False(gunPress.IsRunning);
        }
    }
}
