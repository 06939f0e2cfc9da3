namespace Torronix.ApciPlus.Architecture.Security;

/// <summary>
/// The security access is made up of a hex number, odd values are used for the subfunction
/// when requesting a seed and even values are used when sending the key.
/// </summary>
public enum SecurityAccessLevel
{
    /// <summary>
    /// Each value is the odd seed subfunction; the matching key subfunction is value + 1, for
    /// example 0x01 gives 0x02.
    /// </summary>
    EcuReprogramming = 0x01,
    Reserved03 = 0x03,
    Reserved05 = 0x05,
    /// <summary>
    /// 0x07 requests the seed and 0x08 sends the key.
    /// </summary>
    OnVehicleTest = 0x07,
    OnVehicleTestAntiTampering = 0x09,
    DidReadAccessLevel1 = 0x0B,
    DidReadAccessLevel2 = 0x0D,
    DidReadAccessLevel3 = 0x0F,
    DidReadAccessLevel4 = 0x11,
    Reserved13 = 0x13,
    DidReadWriteAccessLevel1 = 0x15,
    DidReadWriteAccessLevel2 = 0x17,
    DidReadWriteAccessLevel3 = 0x19,
    DidReadWriteAccessLevel4 = 0x1B,
    Reserved1D = 0x1D,
    Reserved1F = 0x1F,
    Reserved21 = 0x21,
    Reserved23 = 0x23,
    Reserved25 = 0x25,
    Reserved27 = 0x27,
    DirectMemoryAccessLevel1 = 0x29,
    DirectMemoryAccessLevel2 = 0x2B,
    DirectMemoryAccessLevel3 = 0x2D,
    DirectMemoryAccessLevel4 = 0x2F,
    /// <summary>
    /// Values from 0x31 to 0x39 are independent variants of the levels above.
    /// </summary>
    IndependentOnVehicleTest = 0x31,
    IndepententDidReadAccess = 0x33,
    IndepententDidReadWriteAccess = 0x35,
    IndependentDirectMemoryReadAccess = 0x37,
    IndependentDirectMemoryReadWriteAccess = 0x39,
    /// <summary>
    /// Reserved values keep the numbering continuous up to 0x5F.
    /// </summary>
    Reserved3B = 0x3B,
    Reserved3D = 0x3D,
    Reserved3F = 0x3F,
    Reserved41 = 0x41,
    Reserved43 = 0x43,
    Reserved45 = 0x45,
    Reserved47 = 0x47,
    Reserved49 = 0x49,
    Reserved4B = 0x4B,
    Reserved4D = 0x4D,
    Reserved4F = 0x4F,
    Reserved51 = 0x51,
    Reserved53 = 0x53,
    Reserved55 = 0x55,
    Reserved57 = 0x57,
    Reserved59 = 0x59,
    Reserved5B = 0x5B,
    Reserved5D = 0x5D,
    Reserved5F = 0x5F,
};
