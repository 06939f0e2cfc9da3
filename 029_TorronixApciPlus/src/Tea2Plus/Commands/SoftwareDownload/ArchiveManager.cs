/*
 * Opens a ZIP archive over a seekable stream and hands out one entry stream at a time. A
 * non-seekable source is first copied into memory, and a seekable one is rewound. GetStream closes
 * the previous entry stream before opening another. DisposeEntry runs Dispose with a flag set, so
 * only that entry stream closes while the source stays open.
 */
using System;
using System.IO;
using System.IO.Compression;
using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using SharpCompress.Readers;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload
{
    internal class ArchiveManager : IDisposable
    {
        private Stream zipStream;
        private Stream openStream;
        private IArchiveEntry openEntry;
        private bool disposeOnlyEntry;

        public ArchiveManager(Stream zipStream)
        {
            // The archive reader needs to seek, so a forward-only source is buffered whole in
            // memory first.
            if(!zipStream.CanSeek)
            {
                var memoryStream = new MemoryStream();
                zipStream.CopyTo(memoryStream);
                memoryStream.Position = 0;
                zipStream = memoryStream;
            }
            else
            {
                zipStream.Position = 0;
            }
            this.zipStream = zipStream;
            this.Zip = ArchiveFactory.OpenArchive(this.zipStream, ReaderOptions.ForExternalStream);        
        }

        public IArchive Zip { get; }

        public Stream GetStream(IArchiveEntry entry)
        {
            // This is a reference comparison: asking for the same entry again returns the stream
            // already open.
            if(openEntry == entry)
            {
                return openStream;
            }

            DisposeEntry();
            openEntry = entry;
            openStream = entry.OpenEntryStream();
            return openStream;
        }

        public void Dispose()
        {
            if(openEntry != null)
            {
                openStream.Dispose();
                openEntry = null;
                openStream = null;
            }

            if(zipStream != null && !disposeOnlyEntry)
            {            
                zipStream.Dispose();
                zipStream = null;
            }
        }

        public void DisposeEntry()
        {
            // Dispose stream, this puts the archive in a state where new streams can be opened
            disposeOnlyEntry = true;
            Dispose();
            disposeOnlyEntry = false;
        }
    }
}
