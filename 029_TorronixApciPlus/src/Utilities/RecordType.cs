/*
 * Four data formats numbered 0 to 3; IntelHex is the default zero value.
 */
namespace Torronix.ApciPlus.Utilities;

public enum RecordType : int
{
    IntelHex = 0,
    SRecord = 1,
    BinaryData = 2,
    BinaryArchive = 3
}
