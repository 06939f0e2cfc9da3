/*
 * Security access levels, each an odd number from 1 to 95 with none skipped, grouped as
 * reprogramming, tests, DID read and read/write, direct memory and independent access.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum SecurityAccessLevel
    {
        EcuReprogramming = 1,
        /// <summary>
        /// Reserved members are named by their value in hex, for example Reserved13 is 19, which is
        /// 0x13.
        /// </summary>
        Reserved03 = 3,
        Reserved05 = 5,
        OnVehicleTest = 7,
        OnVehicleTestAntiTampering = 9,
        /// <summary>
        /// DID read levels 1 to 4 map to 11, 13, 15 and 17.
        /// </summary>
        DidReadAccessLevel1 = 11,
        DidReadAccessLevel2 = 13,
        DidReadAccessLevel3 = 15,
        DidReadAccessLevel4 = 17,
        Reserved13 = 19,
        DidReadWriteAccessLevel1 = 21,
        DidReadWriteAccessLevel2 = 23,
        DidReadWriteAccessLevel3 = 25,
        DidReadWriteAccessLevel4 = 27,
        Reserved1D = 29,
        Reserved1F = 31,
        Reserved21 = 33,
        Reserved23 = 35,
        Reserved25 = 37,
        Reserved27 = 39,
        DirectMemoryAccessLevel1 = 41,
        DirectMemoryAccessLevel2 = 43,
        DirectMemoryAccessLevel3 = 45,
        DirectMemoryAccessLevel4 = 47,
        /// <summary>
        /// Independent levels 49 to 57 cover test, DID read, DID read/write, and direct memory read
        /// and read/write.
        /// </summary>
        IndependentOnVehicleTest = 49,
        IndepententDidReadAccess = 51,
        IndepententDidReadWriteAccess = 53,
        IndependentDirectMemoryReadAccess = 55,
        IndependentDirectMemoryReadWriteAccess = 57,
        Reserved3B = 59,
        Reserved3D = 61,
        Reserved3F = 63,
        Reserved41 = 65,
        Reserved43 = 67,
        Reserved45 = 69,
        Reserved47 = 71,
        Reserved49 = 73,
        Reserved4B = 75,
        Reserved4D = 77,
        Reserved4F = 79,
        Reserved51 = 81,
        Reserved53 = 83,
        Reserved55 = 85,
        Reserved57 = 87,
        Reserved59 = 89,
        Reserved5B = 91,
        Reserved5D = 93,
        Reserved5F = 95
    }
}
