using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using SharpCompress.Common;
using SharpCompress.Readers;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload
{
    internal class ArchiveManagerForwardOnly : IDisposable
    {
        private static readonly DoubleLog log = new(typeof(ArchiveManagerForwardOnly));

        private Stream zipStream;
        private readonly Func<Stream> getFreshStream;
        private Stream openStream;
        private IEntry openEntry;
        private IReader reader;
        public bool disposeOnlyEntry;

        public ArchiveManagerForwardOnly(Stream zipStream, Func<Stream> getFreshStream)
        {
            this.zipStream = zipStream;
            this.getFreshStream = getFreshStream;
        }

        /// <summary>
        /// Retrieves all entries in the archive.
        /// </summary>
        /// <remarks>
        /// Use for metadata handling only. Otherwise, choose a seekable stream.
        /// </remarks>
        public List<IEntry> GetEntries()
        {
            using var memoryStream = new MemoryStream();
            // A stream that cannot seek is copied from its current position, so it must not have
            // been read before.
            if (zipStream.CanSeek) zipStream.Position = 0;
            zipStream.CopyTo(memoryStream);
            memoryStream.Position = 0;

            return ZipArchive.OpenArchive(memoryStream, ReaderOptions.ForExternalStream)
                .Entries.Cast<IEntry>().ToList();
        }

        /// <summary>
        /// Returns a forward-only stream for the specified entry.
        /// </summary>
        /// <remarks>
        /// The returned stream must be disposed after usage and before
        /// the next GetStream call, otherwise an exception will be thrown.
        /// The entry that belogs to the returned stream is captured in a local
        /// variable and can be used to call DownloadFileEx for ex.
        /// </remarks>
        public Stream GetStream(IEntry entry)
        {
            // A reader is created on first use. GetEntryStream itself opens a fresh stream from
            // the factory every time.
            if (reader == null) ResetStream();
            var stream = GetEntryStream(entry);
            if (stream is not null) return stream;

            // If the first attempt returns null, the stream is reset and the lookup is tried once
            // more; a second null is returned to the caller.
            ResetStream();
            return GetEntryStream(entry);
        }

        public Stream GetEntryStream(IEntry entry)
        {
            // Entries are matched by their Key, so different entry objects for the same file name
            // count as the same entry.
            if(openEntry is not null && openStream is not null && openEntry.Key == entry.Key)
            {
                log.Private.Trace($"Requested entry {entry.Key} is open.");
                return openStream;
            }

            log.Private.Trace($"Requested entry {entry.Key} is NOT open.");
            DisposeEntry();
            log.Private.Trace("Move to next entry ...");

            var memoryStream = new MemoryStream();

            // Copy the contents of the retrieved stream to memory to avoid issues with seeking
            zipStream = getFreshStream();
            zipStream.CopyTo(memoryStream);
            memoryStream.Position = 0;

            foreach (var targetEntry in ZipArchive.OpenArchive(memoryStream, ReaderOptions.ForExternalStream).Entries)
            {
                // openEntry is set to the last entry examined, even if no entry matches.
                openEntry = targetEntry;
                if (entry.Key == targetEntry.Key)
                {
                    log.Private.Trace($"Requested entry {entry.Key} found. Opening stream ...");
                    openStream = targetEntry.OpenEntryStream();
                    return openStream;
                }
            }

            log.Private.Trace("Requested entry not found.");
            // openStream was cleared by DisposeEntry above, so this returns null when the entry is
            // not found.
            return openStream;
        }

        public void Dispose()
        {
            if(openStream != null)
            {
                openStream.Dispose();
                openEntry = null;
                openStream = null;
            }

            if(!disposeOnlyEntry)
            {
                if (zipStream != null)
                {
                    zipStream.Dispose();
                    zipStream = null;
                }
                if (reader != null)
                {
                    reader.Dispose();
                    reader = null;
                }
            }

        }

        public void DisposeEntry()
        {
            // Dispose stream, this puts the archive in a state where new streams can be opened
            disposeOnlyEntry = true;
            Dispose();
            disposeOnlyEntry = false;
        }

        public void ResetStream()
        {
            // A full dispose is done here, so the old reader and stream are closed before new ones
            // are opened.
            Dispose();
            log.Private.Debug("Refreshing forward-only stream.");
            zipStream = getFreshStream();
            reader = ReaderFactory.OpenReader(zipStream);
        }
    }
}
