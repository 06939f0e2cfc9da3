/*
 * Hex record adding a type byte, data retrieval and copying into a buffer.
 */
namespace Torronix.ApciPlus.Utilities;

internal interface ISDataRecord : IHexRecord
{
    byte RecordType { get; }
    byte[] GetData();
    void Copy( byte[] target, int targetIndex, int sourceIndex, int length );
}
