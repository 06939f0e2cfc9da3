using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Uwa0020;

/// <summary>
/// Pack = 1 sets the native layout byte for byte; field order and sizes must not change.
/// </summary>
[StructLayout( LayoutKind.Sequential, Pack = 1 )]
public struct ByteArray6
{
    /// <summary>
    /// Marshaling needs exactly 6 elements; a shorter array makes marshaling throw.
    /// </summary>
    [MarshalAs( UnmanagedType.ByValArray, SizeConst = 6 )]
    public byte[] bytes;
}
