/*
 * Entry points for Intel HEX input. One parses a stream into records; the other parses it and then
 * groups the records into blocks of contiguous addresses.
 */
using System.IO;

namespace Torronix.ApciPlus.Utilities;

public class IntelHexFactory
{
    public static IHexData CreateIntelHex(Stream stream, long streamLength)
    {
        return new IntelHex(stream, streamLength);
    }
    public static IHexDataBlocks CreateIntelHexBlocks(Stream stream, long streamLength)
    {
        return new HexDataBlocks(CreateIntelHex(stream, streamLength));
    }
}
