using System;
using System.Windows;
using System.Windows.Interop;

namespace EvlaZo.Windows.Compatible
{
    /// <summary>
    /// Settings a window needs to draw correctly on older Windows versions.
    /// </summary>
    public static class CompatibleOS
    {
        /// <summary>
        /// Windows 7 and older (before 6.2) draw borderless and layered windows badly with hardware
        /// rendering; there the window is drawn in software once its handle exists.
        /// </summary>
        public static void CheckWindowCompatibleOSSetting(Window window)
        {
            if (window == null || Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            if (Environment.OSVersion.Version >= new Version(6, 2))
                return;
            window.SourceInitialized += (s, e) =>
            {
                if (PresentationSource.FromVisual(window) is HwndSource source)
                    source.CompositionTarget.RenderMode = RenderMode.SoftwareOnly;
            };
        }
    }
}
