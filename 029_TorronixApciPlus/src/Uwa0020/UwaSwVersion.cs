using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Uwa0020;

/// <summary>
/// Packed native software version: generation, major, minor, patch level and prerelease.
/// </summary>
[StructLayout( LayoutKind.Sequential, Pack = 1 )]
public struct UwaSwVersion
{
    public byte gen;
    public byte major;
    public byte minor;
    public byte patchlvl;
    public byte prerel;
}
