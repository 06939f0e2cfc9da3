/*
 * Internal hex record view adding a type byte, raw data and copying.
 */
namespace Torronix.ApciPlus.Utilities;

internal interface IIntelHexRecordInternal: IHexRecord
{
    byte Rectyp { get; }
    byte[] Data { get; }
    void Copy( byte[] target, int targetIndex, int sourceIndex, int length );
    byte[] GetData();
}
