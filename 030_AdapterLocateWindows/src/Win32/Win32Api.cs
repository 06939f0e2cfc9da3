using System.Runtime.InteropServices;

namespace AdapterLocate.Windows.Win32;

/// <summary>
/// The kernel32 calls that load a vendor library and find its exports. Windows only: off Windows
/// each call throws DllNotFoundException.
/// </summary>
internal static class Win32Api
{
    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern nint LoadLibrary(string lpFileName);

    [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
    internal static extern nint GetProcAddress(nint hModule, string procName);

    [DllImport("kernel32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    internal static extern bool FreeLibrary(nint hModule);
}
