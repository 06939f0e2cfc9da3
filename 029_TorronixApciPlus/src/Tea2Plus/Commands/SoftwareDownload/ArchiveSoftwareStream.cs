using SharpCompress.Archives;
using System.IO;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload
{
    /// <summary>
    /// Class for software stream
    /// </summary>
    internal class ArchiveSoftwareStream:ISoftwareStream
    {
        /// <summary>
        /// The entry is only described here; its bytes are read through the archive manager on each
        /// access of the stream.
        /// </summary>
        private readonly IArchiveEntry entry;
        private readonly ArchiveManager archiveManager;

        /// <summary>
        /// Initializes a new instance of the class <see cref="ArchiveSoftwareStream" />
        /// </summary>
        /// <param name="dataFormatIdentifier">The data format identifier.</param>
        /// <param name="entry">The archive entry.</param>
        /// <param name="archiveManager">the archive manager</param>
        /// <param name="uncompressedSize">the uncompressed size</param>
        public ArchiveSoftwareStream(byte dataFormatIdentifier, IArchiveEntry entry, ArchiveManager archiveManager, long uncompressedSize)
        {
            this.entry = entry;
            this.archiveManager = archiveManager;
            DataFormatIdentifier = dataFormatIdentifier;
            UncompressedSize = uncompressedSize;
        }

        /// <summary>
        /// Releases the resources
        /// </summary>
        public void Dispose()
        {
            // Disposal goes through the archive manager rather than the entry, so the manager
            // decides what an open entry holds and releases.
            archiveManager.DisposeEntry();
        }

        /// <summary>
        /// Length of the binary stream
        /// </summary>
        public long Length
        {
            get
            {
                // Length is the stored size of the entry, which for compressed or encrypted data
                // differs from UncompressedSize.
                return entry.Size;
            }
        }

        /// <summary>
        /// Length of the uncompressed binary stream
        /// </summary>
        public long UncompressedSize { get; }

        /// <summary>
        /// The data format identifier
        /// </summary>
        public byte DataFormatIdentifier { get; }

        /// <summary>
        /// The stream to be read.
        /// </summary>
        Stream ISoftwareStream.Stream
        {
            get { return CrcCalculatorStream; }
        }

        /// <summary>
        /// The Stream to be read
        /// </summary>
        private Stream CrcCalculatorStream
        {
            get
            {
                // Each access asks the archive manager for a stream, so callers should read the
                // property once and keep the result.
                return archiveManager.GetStream(entry);
            }
        }
    }
}
