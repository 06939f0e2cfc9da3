/*
 * Holds the records parsed from an Intel HEX stream; the constructor replaces the empty initial
 * list with the factory's result.
 */
using System.Collections.Generic;
using System.IO;

namespace Torronix.ApciPlus.Utilities;

internal class IntelHex : IHexData
{
    public LinkedList<IHexRecord> Records { get; } = new LinkedList<IHexRecord>();

    public IntelHex(Stream stream, long streamLength)
    {
        var factory = new IntelHexRecordFactory(stream, streamLength);
        Records = factory.GetRecords();
    }
}
