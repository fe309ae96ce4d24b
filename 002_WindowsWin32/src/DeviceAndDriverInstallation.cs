#pragma warning disable

// SetupAPI types that PInvoke.cs names (Windows.Win32.Devices.DeviceAndDriverInstallation).
namespace Windows.Win32.Devices.DeviceAndDriverInstallation
{
    /// <summary>A device information set, as SetupDiGetClassDevs returns it.</summary>
    internal readonly struct HDEVINFO
    {
        internal readonly global::System.IntPtr Value;

        internal HDEVINFO(global::System.IntPtr value) => this.Value = value;

        public static explicit operator HDEVINFO(global::System.IntPtr value) => new HDEVINFO(value);

        public static implicit operator global::System.IntPtr(HDEVINFO value) => value.Value;
    }

    /// <summary>DIGCF_* flags for SetupDiGetClassDevs. No code names a member; a caller casts the
    /// header's value.</summary>
    [global::System.Flags]
    internal enum SETUP_DI_GET_CLASS_DEVS_FLAGS : uint
    {
    }
}
