/*
 * Values 0 to 5 follow the Intel HEX record-type byte and are stored as a byte.
 */
namespace Torronix.ApciPlus.Utilities;

public enum IntelHexRecordType : byte
{
    DataRecord = 0,
    EoF = 1,
    ExtendedSegmentAddress = 2,
    StartSegmentAddress = 3,
    ExtendedLinearAddres = 4,
    StartLinearAddress = 5
}
