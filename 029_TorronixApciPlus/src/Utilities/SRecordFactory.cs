/*
 * Builds the S-record parser from a stream, returned directly as IHexData or wrapped in
 * HexDataBlocks. uncompressedSize matters only when the stream cannot seek.
 */
using System.IO;

using Torronix.ApciPlus.Error;

using log = Torronix.ApciPlus.Logging;


namespace Torronix.ApciPlus.Utilities
{
    public class SRecordFactory
    {

        public static IHexData CreateSRecord(Stream stream, long uncompressedSize) => new SRecord(stream, uncompressedSize);

        public static IHexDataBlocks CreateSRecordBlocks(Stream stream, long uncompressedSize) => new HexDataBlocks(CreateSRecord(stream, uncompressedSize));

    }
}
