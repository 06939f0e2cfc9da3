using System.Runtime.InteropServices;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.ActorModel.Services.KeyCalculation
{
    /// <summary>
    /// The kernel32 calls with which the Windows key calculator loads a downloaded calculator
    /// library and finds its export. Windows only: off Windows each call throws DllNotFoundException.
    /// </summary>
    internal class Win32Api : IWin32Api
    {
        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern nint NativeLoadLibrary(string lpFileName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern nint NativeGetProcAddress(nint hModule, string procName);

        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeFreeLibrary(nint hModule);

        /// <inheritdoc/>
        public nint LoadLibrary(string lpFileName) => NativeLoadLibrary(lpFileName);

        /// <inheritdoc/>
        public nint GetProcAddress(nint hModule, string procName) => NativeGetProcAddress(hModule, procName);

        /// <inheritdoc/>
        public bool FreeLibrary(nint hModule) => NativeFreeLibrary(hModule);
    }
}
