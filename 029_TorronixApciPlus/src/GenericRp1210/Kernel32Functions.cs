/*
 * Declares kernel32 entry points for loading a native library, resolving its exports and reading
 * processor information. GetDelegate joins GetProcAddress to
 * Marshal.GetDelegateForFunctionPointer, so a module handle from LoadLibrary plus an export name
 * becomes a typed delegate. The module stays needed until FreeLibrary while any delegate from it
 * is in use.
 */
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.GenericRp1210
{
    internal static class Kernel32Functions
    {
        /// <summary>
        /// Windows fills the passed struct in place, which is why it is passed by ref.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="GetSystemInfo")]
        internal static extern void GetSystemInfo([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref SYSTEM_INFO lpSystemInfo);

        /// <summary>
        /// With no CharSet given, the name is marshalled as ANSI, and the runtime may resolve the
        /// A-suffixed export.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="LoadLibrary")]
        internal static extern System.IntPtr LoadLibrary(string fileName);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="FreeLibrary", SetLastError=true)]
        internal static extern bool FreeLibrary(System.IntPtr hModule);

        /// <summary>
        /// ExactSpelling with Ansi binds the export named exactly GetProcAddress, which takes an
        /// ANSI procedure name.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="GetProcAddress", ExactSpelling=true, CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern System.IntPtr GetProcAddress(System.IntPtr hModule, string procName);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="GetLastError")]
        internal static extern uint GetLastError();

        internal static T GetDelegate<T>(System.IntPtr dllHandle, string procName) where T : System.Delegate
        {
            System.IntPtr procAddress = GetProcAddress(dllHandle, procName);
            // A zero address means the export was not found. The method then returns null rather
            // than throwing, so callers must test the delegate.
            if (procAddress == System.IntPtr.Zero)
            {
                return default(T);
            }
            return System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<T>(procAddress);
        }



        internal enum PROCESSOR_ARCHITECTURE : ushort
        {
            Alpha = 2,
            Alpha64 = 7,
            Amd64 = 9,
            ARM = 5,
            IA64 = 6,
            Intel = 0,
            MIPS = 1,
            PPC = 3,
            SHX = 4,
            Unknown = 65535
        }

        /// <summary>
        /// Fields follow the native SYSTEM_INFO order. Structs default to sequential layout, so
        /// reordering or inserting fields would misalign what GetSystemInfo writes.
        /// </summary>
        internal struct SYSTEM_INFO
        {
            internal PROCESSOR_ARCHITECTURE wProcessorArchitecture;
            internal ushort wReserved;
            internal uint dwPageSize;
            internal System.IntPtr lpMinimumApplicationAddress;
            internal System.IntPtr lpMaximumApplicationAddress;
            internal System.IntPtr dwActiveProcessorMask;
            internal uint dwNumberOfProcessors;
            internal uint dwProcessorType;
            internal uint dwAllocationGranularity;
            internal ushort dwProcessorLevel;
            internal ushort dwProcessorRevision;
        }
    }
}
