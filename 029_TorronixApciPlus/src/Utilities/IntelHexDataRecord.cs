/*
 * Intel HEX data record: the record base storage, with the record type fixed to the data record
 * code.
 */
namespace Torronix.ApciPlus.Utilities;

internal class IntelHexDataRecord : IntelHexRecordBase
{
    public IntelHexDataRecord(uint address, byte[] dataValues, LargeBinaryDataStorage _largeBinaryDataStorage)
        : base(address, dataValues, _largeBinaryDataStorage)
    {
    }

    public override byte Rectyp => (byte)IntelHexRecordType.DataRecord;
}
