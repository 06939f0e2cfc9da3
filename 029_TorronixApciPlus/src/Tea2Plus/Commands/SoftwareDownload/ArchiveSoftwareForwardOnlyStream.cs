/*
 * Presents one archive entry as a software stream through a shared ArchiveManagerForwardOnly.
 * Dispose closes only this entry's stream, so the manager stays usable for the next entry.
 */
using System.IO;
using SharpCompress.Common;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload
{
    internal class ArchiveSoftwareForwardOnlyStream : ISoftwareStream
    {
        private readonly IEntry entry;
        private readonly ArchiveManagerForwardOnly archiveManager;

        public ArchiveSoftwareForwardOnlyStream(byte dataFormatIdentifier, IEntry entry,
            ArchiveManagerForwardOnly archiveManager, long uncompressedSize)
        {
            this.entry = entry;
            this.archiveManager = archiveManager;
            DataFormatIdentifier = dataFormatIdentifier;
            UncompressedSize = uncompressedSize;
        }

        public void Dispose()
        {
            archiveManager.DisposeEntry();
        }

        /// <summary>
        /// Each access goes to the manager, which returns the open stream if this entry's key is
        /// current and otherwise reopens it.
        /// </summary>
        Stream ISoftwareStream.Stream => archiveManager.GetStream(entry);
        public long Length => entry.Size;
        public long UncompressedSize { get; }
        public byte DataFormatIdentifier { get; }
    }
}
