using System;
using System.Collections.Generic;
using System.Windows;
using EvlaZo.Control.GameHotKey.Control;
using EvlaZo.GameHotKey.Controller.Helper;
using EvlaZo.GameHotKey.Tools;
using EvlaZo.GameHotKey.Widget;
using Newtonsoft.Json;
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

        [Fact]
        public void SmartCastsSavedByTheEditorComeBackForTheCastSender()
        {
            // The editor saves the smart casts as JSON, gzip and Base64 under SMART_CASTING; at
            // play the block is unpacked and read into the list the cast sender makes its keys of.
            var saved = new SmartCastDataModel { HotKey = 81, HotKeyStr = "81", ViewRect = new Rect(0.7, 0.8, 0.05, 0.09), WasdControlMode = "SMART_CASTING_SLIDE_TO_MOUSE_MODE" };
            saved.SmartCastAdjData.HotKeyRangeVal = 30;
            string block = Convert.ToBase64String(HotKeyDataCompressTools.CompressString(JsonConvert.SerializeObject(new List<SmartCastDataModel> { saved })));

            byte[] packed = HotKeyDataCompressTools.SafeFromBase64String(" " + block + "\r\n");
            var read = HotKeyDataCompressTools.SafeFromJsonString<List<SmartCastDataModel>>(HotKeyDataCompressTools.DecompressString(packed));
            var cast = Assert.Single(read);
            Assert.Equal("81", cast.HotKeyStr);
            Assert.Equal(saved.ViewRect, cast.ViewRect);
            Assert.Equal("SMART_CASTING_SLIDE_TO_MOUSE_MODE", cast.WasdControlMode);
            Assert.Equal(30, cast.SmartCastAdjData.HotKeyRangeVal);

            // Comma records of the older form are no block: play leaves them to the older parser.
            Assert.Null(HotKeyDataCompressTools.SafeFromBase64String("81,Q,2000,800,1900,700,120,120,0.5;"));
            // JSON of another form gives no list, on which the sender shows its reset tip.
            Assert.Null(HotKeyDataCompressTools.SafeFromJsonString<List<SmartCastDataModel>>("{\"HotKey\":81}"));
        }
    }
}
