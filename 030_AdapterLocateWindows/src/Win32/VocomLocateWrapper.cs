using System.ComponentModel;
using System.Runtime.InteropServices;
using AdapterLocate.Windows.Constants;

namespace AdapterLocate.Windows.Win32;

/// <summary>
/// Binds the device list functions of the adapter vendor's locate library. The library stays
/// loaded for the life of the process once <see cref="InitializeExternalDllMethods"/> has run.
/// </summary>
internal static class VocomLocateWrapper
{
    private const string GET_DEVICE_LIST = "GetDeviceList";

    private const string GET_DEVICE_LIST_EX = "GetDeviceListEx";

    private const string GET_DEVICE_LIST2 = "GetDeviceList2";

    private const string GET_DEVICE_LIST2_EX = "GetDeviceList2Ex";

    private static readonly Lock InitializeLock = new();

    private static nint pDll;

    private static GetDeviceListDelegate? dGetDeviceList;

    private static GetDeviceListExDelegate? dGetDeviceListEx;

    private static GetDeviceListDelegate? dGetDeviceList2;

    private static GetDeviceListExDelegate? dGetDeviceList2Ex;

    /// <summary>
    /// Loads the library from its install path and binds the four exports; later calls do nothing.
    /// </summary>
    /// <exception cref="Win32Exception">The library could not be loaded.</exception>
    internal static void InitializeExternalDllMethods()
    {
        using (InitializeLock.EnterScope())
        {
            if (pDll != IntPtr.Zero)
            {
                return;
            }

            var dll = Win32Api.LoadLibrary(FileLocation.VocomLocateDllFilePath);

            if (dll == IntPtr.Zero)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            dGetDeviceList = Marshal.GetDelegateForFunctionPointer<GetDeviceListDelegate>(Win32Api.GetProcAddress(dll, GET_DEVICE_LIST));
            dGetDeviceListEx = Marshal.GetDelegateForFunctionPointer<GetDeviceListExDelegate>(Win32Api.GetProcAddress(dll, GET_DEVICE_LIST_EX));
            dGetDeviceList2 = Marshal.GetDelegateForFunctionPointer<GetDeviceListDelegate>(Win32Api.GetProcAddress(dll, GET_DEVICE_LIST2));
            dGetDeviceList2Ex = Marshal.GetDelegateForFunctionPointer<GetDeviceListExDelegate>(Win32Api.GetProcAddress(dll, GET_DEVICE_LIST2_EX));

            pDll = dll;
        }
    }

    internal static bool GetDeviceList(out uint pdwNumEntries, out nint ppTable)
        => Bound(dGetDeviceList)(out pdwNumEntries, out ppTable);

    internal static int GetDeviceListEx(out uint pdwNumEntries, byte[] multicastData, ref uint pulSize)
        => Bound(dGetDeviceListEx)(out pdwNumEntries, multicastData, ref pulSize);

    internal static bool GetDeviceList2(out uint pdwNumEntries, out nint ppTable)
        => Bound(dGetDeviceList2)(out pdwNumEntries, out ppTable);

    internal static int GetDeviceList2Ex(out uint pdwNumEntries, byte[] multicastData, ref uint pulSize)
        => Bound(dGetDeviceList2Ex)(out pdwNumEntries, multicastData, ref pulSize);

    /// <summary>
    /// Reads one packed record, as the library writes it, into <typeparamref name="T"/>. The
    /// bytes must hold at least the marshalled size of <typeparamref name="T"/>.
    /// </summary>
    internal static T ByteArrayToStructure<T>(byte[] multicastData) where T : struct
    {
        if (multicastData.Length < Marshal.SizeOf<T>())
        {
            throw new ArgumentException($"{typeof(T).Name} needs {Marshal.SizeOf<T>()} bytes, got {multicastData.Length}", nameof(multicastData));
        }

        var handle = GCHandle.Alloc(multicastData, GCHandleType.Pinned);

        try
        {
            return Marshal.PtrToStructure<T>(handle.AddrOfPinnedObject());
        }
        finally
        {
            handle.Free();
        }
    }

    private static T Bound<T>(T? method) where T : Delegate
        => method ?? throw new InvalidOperationException($"{nameof(InitializeExternalDllMethods)} must run first");

    [UnmanagedFunctionPointer(CallingConvention.Winapi)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private delegate bool GetDeviceListDelegate(out uint pdwNumEntries, out nint ppTable);

    [UnmanagedFunctionPointer(CallingConvention.Winapi)]
    private delegate int GetDeviceListExDelegate(out uint pdwNumEntries, [Out] byte[] multicastData, ref uint pulSize);
}
