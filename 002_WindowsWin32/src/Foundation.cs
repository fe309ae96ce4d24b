#pragma warning disable

// Win32 base types that PInvoke.cs names (Windows.Win32.Foundation), in the shape CsWin32
// generates them: each wraps the native value, with the conversions the declarations use.
namespace Windows.Win32.Foundation
{
    /// <summary>Win32 BOOL: a 32-bit integer, zero for false and any other value for true.</summary>
    internal readonly struct BOOL
    {
        internal readonly int Value;

        internal BOOL(int value) => this.Value = value;

        internal BOOL(bool value) => this.Value = value ? 1 : 0;

        public static implicit operator bool(BOOL value) => value.Value != 0;

        public static implicit operator BOOL(bool value) => new BOOL(value);
    }

    /// <summary>A kernel object handle (HANDLE).</summary>
    internal readonly struct HANDLE
    {
        internal readonly global::System.IntPtr Value;

        internal HANDLE(global::System.IntPtr value) => this.Value = value;

        public static explicit operator HANDLE(global::System.IntPtr value) => new HANDLE(value);

        public static implicit operator global::System.IntPtr(HANDLE value) => value.Value;
    }

    /// <summary>A window handle (HWND).</summary>
    internal readonly struct HWND
    {
        internal readonly global::System.IntPtr Value;

        internal HWND(global::System.IntPtr value) => this.Value = value;

        public static explicit operator HWND(global::System.IntPtr value) => new HWND(value);

        public static implicit operator global::System.IntPtr(HWND value) => value.Value;
    }

    /// <summary>A pointer to a constant, null-terminated string of 16-bit Unicode characters.</summary>
    internal readonly unsafe struct PCWSTR
    {
        internal readonly char* Value;

        internal PCWSTR(char* value) => this.Value = value;

        public static implicit operator PCWSTR(char* value) => new PCWSTR(value);

        public static implicit operator char*(PCWSTR value) => value.Value;

        public override string ToString() => this.Value == null ? null : new string(this.Value);
    }
}
