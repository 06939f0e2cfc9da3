using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using static Torronix.ApciPlus.Windows.VocomII.LocateDllApi.Structures;

namespace Torronix.ApciPlus.Windows.VocomII.LocateDllApi
{
    /// <summary>
    /// Binds VocomLocate.dll, the VocomII driver's device locator: the device list and the
    /// RP1210 INI device entries. LoadDll loads the library, Initialize binds its functions.
    /// </summary>
    public class BaseLocateAPI : IDisposable
    {
        private const string DllName = "VocomLocate.dll";

        /// <summary>Win32 ERROR_INSUFFICIENT_BUFFER: the size argument then holds the size needed.</summary>
        private const int InsufficientBuffer = 122;

        /// <summary>
        /// Winapi picks the platform default calling convention (stdcall on 32-bit Windows), as the
        /// export expects.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate int GetDeviceListExDelegate(out uint pdwNumEntries, [Out] byte[] multicastData, ref uint pulSize);

        [UnmanagedFunctionPointer(CallingConvention.Winapi, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private delegate bool SetDeviceInformationDelegate(uint deviceId, string connectionType, string deviceName, string deviceSerial);

        private nint dll;
        private GetDeviceListExDelegate? getDeviceListEx;
        private SetDeviceInformationDelegate? setDeviceInformation;

        /// <summary>
        /// The devices found by the last successful GetDeviceList.
        /// </summary>
        public List<MULTICAST> Devices { get; } = new List<MULTICAST>();

        public bool LoadDll()
        {
            // Returns true at once when the library is already loaded, so repeated calls do not
            // load it twice.
            return dll != 0 || NativeLibrary.TryLoad(DllName, typeof(BaseLocateAPI).Assembly, null, out dll);
        }

        public bool Initialize()
        {
            if (dll == 0)
            {
                return false;
            }

            // Only GetDeviceListEx is required here. SetDeviceInformation is bound on its first
            // use.
            if (NativeLibrary.TryGetExport(dll, "GetDeviceListEx", out var list))
            {
                getDeviceListEx = Marshal.GetDelegateForFunctionPointer<GetDeviceListExDelegate>(list);
            }

            return getDeviceListEx != null;
        }

        public bool GetDeviceList()
        {
            if (getDeviceListEx == null)
            {
                return false;
            }

            // Room for 8 records first, 8 × 551 = 4408 bytes. On ERROR_INSUFFICIENT_BUFFER the
            // driver has written the needed size into size, and the call is retried once with that
            // size.
            uint size = MULTICAST.Length * 8;
            var data = new byte[size];
            var result = getDeviceListEx(out var count, data, ref size);
            if (result == InsufficientBuffer)
            {
                data = new byte[size];
                result = getDeviceListEx(out count, data, ref size);
            }

            // A failed call leaves Devices holding the previous successful list.
            if (result != 0)
            {
                return false;
            }

            Devices.Clear();
            // count comes from the driver, so the loop also stops when the next 551-byte record
            // would run past the buffer.
            for (var i = 0; i < count && (i + 1) * MULTICAST.Length <= data.Length; i++)
            {
                // The buffer is pinned so its address stays fixed while PtrToStructure reads from
                // it.
                var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
                try
                {
                    Devices.Add(Marshal.PtrToStructure<MULTICAST>(handle.AddrOfPinnedObject() + i * MULTICAST.Length));
                }
                finally
                {
                    handle.Free();
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the driver's INI entry for an RP1210 device id.
        /// </summary>
        public bool SetDeviceInformation(uint deviceId, string connectionType, string deviceName, string deviceSerial)
        {
            // Binding happens lazily, so this works after LoadDll even if Initialize was not
            // called. It returns false while the library is not loaded or lacks the export.
            if (setDeviceInformation == null && dll != 0 && NativeLibrary.TryGetExport(dll, "SetDeviceInformation", out var set))
            {
                setDeviceInformation = Marshal.GetDelegateForFunctionPointer<SetDeviceInformationDelegate>(set);
            }

            return setDeviceInformation != null && setDeviceInformation(deviceId, connectionType, deviceName, deviceSerial);
        }

        public void Dispose()
        {
            // After Dispose, LoadDll loads the library again and Initialize must rebind; the
            // delegates are cleared so no stale pointer is called.
            if (dll != 0)
            {
                NativeLibrary.Free(dll);
                dll = 0;
            }

            getDeviceListEx = null;
            setDeviceInformation = null;
            GC.SuppressFinalize(this);
        }
    }
}
