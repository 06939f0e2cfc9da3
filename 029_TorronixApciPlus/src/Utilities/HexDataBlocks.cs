/*
 * Groups parsed hex records into blocks of contiguous addresses. The constructor picks the block
 * kind from the concrete record set and sorts the records by address. It then feeds each record to
 * Add, which either extends an existing block or opens a new one.
 */
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Utilities;

internal class HexDataBlocks : IHexDataBlocks
{
    private readonly List<IHexBlock> blocks = new List<IHexBlock>();
    private RecordType recordType;

    public HexDataBlocks() { }

    public HexDataBlocks(IHexData hexData)
    {
        if (hexData is SRecord)
            recordType = RecordType.SRecord;
        else if (hexData is IntelHex)
            recordType = RecordType.IntelHex;

        // Sorting means each record reaches Add after the records below it, so it can extend the
        // end of a block. Example: a record at 0x100 with 16 bytes and one at 0x110 with 8 bytes
        // form one block, while 0x200 starts another.
        foreach (IHexRecord record in from iH in hexData.Records 
                                      orderby iH.Address 
                                      select iH)
        {
            Add(record);
        }

    }

    public void Add(IHexRecord record)
    {
        var blockFound = false;
        foreach (var block in blocks)
            switch (recordType)
            {
                case RecordType.IntelHex:
                    if ((block as IntelHexBlock).TryAdd(record))
                        blockFound = true;
                    break;
                case RecordType.SRecord:
                    if ((block as SRecordBlock).TryAdd(record as ISDataRecord))
                        blockFound = true;
                    break;
            }

        // No block took the record, so it starts a new block; any record type other than IntelHex
        // gets an SRecordBlock.
        if (!blockFound)
        {
            if (recordType == RecordType.IntelHex)
            {
                blocks.Add(new IntelHexBlock(record));
            }
            else
            {
                blocks.Add(new SRecordBlock(record));
            }
        }
    }

    public IList<IHexBlock> Blocks => blocks;
}
