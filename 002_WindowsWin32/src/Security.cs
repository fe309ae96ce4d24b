#pragma warning disable

namespace Windows.Win32.Security
{
    /// <summary>SECURITY_ATTRIBUTES, laid out as minwinbase.h defines it.</summary>
    internal unsafe struct SECURITY_ATTRIBUTES
    {
        internal uint nLength;
        internal void* lpSecurityDescriptor;
        internal global::Windows.Win32.Foundation.BOOL bInheritHandle;
    }
}
