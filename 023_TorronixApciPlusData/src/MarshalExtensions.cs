/*
 * Copies a struct's marshaled layout, whose size comes from Marshal.SizeOf, into a new byte array
 * through a temporary unmanaged buffer.
 */
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Data;

internal static class MarshalExtensions
{
    public static byte[] StructToBytes<T>(this T @struct) where T : struct
    {
        int size = Marshal.SizeOf(@struct);
        byte[] arr = new byte[size];
        nint ptr = Marshal.AllocHGlobal(size);
        // The buffer is freed even when the copy throws.
        try
        {
            Marshal.StructureToPtr(@struct, ptr, false);
            Marshal.Copy(ptr, arr, 0, size);
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }

        return arr;
    }
}
