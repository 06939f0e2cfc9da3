/*
 * Packs bytes or a stream into an in-memory zip archive with one entry. Decompress expects exactly
 * that shape and reads the single entry back into a seekable memory stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Torronix.ApciPlus.Shared
{
    internal static class Zipper
    {
        private const CompressionLevel Level = CompressionLevel.Optimal;
        private const string EntryName = "x";

        public static byte[] Compress(byte[] data)
        {
            var result = new MemoryStream();
            // leaveOpen is true so result stays usable after the archive is disposed. Disposal
            // writes the zip's closing records, so ToArray must come after this block.
            using (var archive = new ZipArchive(result, ZipArchiveMode.Create, true))
            {
                using (var writer = new BinaryWriter(archive.CreateEntry(EntryName, Level).Open()))
                {
                    writer.Write(data);
                }
            }
            return result.ToArray();
        }

        public static byte[] Compress(Stream data)
        {
            var result = new MemoryStream();
            using (var archive = new ZipArchive(result, ZipArchiveMode.Create, true))
            {
                using (var writer = new BinaryWriter(archive.CreateEntry(EntryName, Level).Open()))
                {
                    // Copies from the stream's current position to its end.
                    data.CopyTo(writer.BaseStream);
                }
            }
            return result.ToArray();
        }

        public static Stream Decompress(byte[] data)
        {
            // Single() throws unless the archive holds exactly one entry, which is the shape both
            // Compress overloads produce.
            using (var archive = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read, false))
            using (var stream = archive.Entries.Single().Open())
            {
                // The entry is copied into memory because the archive and entry stream are
                // disposed when the block ends. Position is reset so the caller reads from the
                // start.
                var memStream = new MemoryStream();
                stream.CopyTo(memStream);
                memStream.Position = 0;
                return memStream;
            }
        }
    }
}
