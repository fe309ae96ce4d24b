#pragma warning disable

// CreateFile's parameter types that PInvoke.cs names (Windows.Win32.Storage.FileSystem). No code
// names a member; a caller casts the header's value.
namespace Windows.Win32.Storage.FileSystem
{
    /// <summary>FILE_SHARE_* flags.</summary>
    [global::System.Flags]
    internal enum FILE_SHARE_MODE : uint
    {
    }

    /// <summary>CREATE_NEW, OPEN_EXISTING and the other creation dispositions.</summary>
    internal enum FILE_CREATION_DISPOSITION : uint
    {
    }

    /// <summary>FILE_ATTRIBUTE_* and FILE_FLAG_* values.</summary>
    [global::System.Flags]
    internal enum FILE_FLAGS_AND_ATTRIBUTES : uint
    {
    }
}
