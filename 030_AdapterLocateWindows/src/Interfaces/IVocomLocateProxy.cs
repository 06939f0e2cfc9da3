/*
 * Exposes the device-list calls and a converter from raw bytes to a struct such as Multicast2.
 */
namespace AdapterLocate.Windows.Interfaces;

public interface IVocomLocateProxy
{
    /// <summary>
    /// Returns a count and a native table pointer; the Ex variants fill a caller byte buffer
    /// instead.
    /// </summary>
    bool GetDeviceList(out uint pdwNumEntries, out nint ppTable);

    /// <summary>
    /// pulSize is passed by ref, so the call can both read and update the buffer size.
    /// </summary>
    int GetDeviceListEx(out uint pdwNumEntries, byte[] multicastData, ref uint pulSize);

    bool GetDeviceList2(out uint pdwNumEntries, out nint ppTable);

    int GetDeviceList2Ex(out uint pdwNumEntries, byte[] multicastData, ref uint pulSize);

    T ByteArrayToStructure<T>(byte[] multicastData) where T : struct;
}
