using EvlaZo.Helper;
using Xunit;

namespace EvlaZo.Tests.Main
{
    /// <summary>
    /// The main window's device cache (DevicesManager.DeviceCache: device window to serial), used
    /// as the device cards and the main window use it when devices come and go. Plain objects stand
    /// for the device windows.
    /// </summary>
    public class DeviceCacheTests
    {
        [Fact]
        public void ComingDeviceClaimsTheParkedWindowAndOthersKeepTheirs()
        {
            var cache = new DictionaryExpand<object, string>();
            object first = new object(), parked = new object();
            cache.Add(first, "SERIAL-A");
            cache.Add(parked, string.Empty);

            // DevViewModel.StartConnect: a free window (empty serial) is claimed by the new serial.
            cache.Replace(string.Empty, "SERIAL-B");

            Assert.Same(parked, cache.GetKeyByValue("SERIAL-B"));
            Assert.Same(first, cache.GetKeyByValue("SERIAL-A"));
            Assert.False(cache.ContainsValue(string.Empty));
        }

        [Fact]
        public void GoneDeviceLeavesOnlyItsWindow()
        {
            var cache = new DictionaryExpand<object, string>();
            object a = new object(), b = new object();
            cache.Add(a, "SERIAL-A");
            cache.Add(b, "SERIAL-B");

            // ConnectManagerWindow.RemoveWnd removes by serial, RemoveDevices by window.
            cache.Remove("SERIAL-A");
            Assert.Null(cache.GetKeyByValue("SERIAL-A"));
            Assert.Same(b, cache.GetKeyByValue("SERIAL-B"));
            cache.Remove((object)b);
            Assert.Empty(cache);
        }

        [Fact]
        public void UnknownSerialsAndRepeatedWindowsDoNotThrow()
        {
            var cache = new DictionaryExpand<object, string>();
            object wnd = new object();
            Assert.Null(cache.GetKeyByValue("NONE"));
            cache.Replace(string.Empty, "SERIAL-A");
            Assert.Empty(cache);

            cache.Add(wnd, "SERIAL-A");
            cache.Add(wnd, "SERIAL-B");
            Assert.Single(cache);
            Assert.Equal("SERIAL-B", cache.GetValueByKey(wnd));
            Assert.Null(cache.GetValueByKey(new object()));
        }
    }
}
