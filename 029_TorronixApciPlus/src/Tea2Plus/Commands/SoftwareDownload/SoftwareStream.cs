using System;
using System.IO;
using System.Linq;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload
{
    /// <summary>
    /// Stream with software and additional information.
    /// </summary>
    class SoftwareStream : ISoftwareStream, IDisposable
    {

        /// <summary>
        /// A null stream counts as length 0, which passes the size check in the chained
        /// constructor.
        /// </summary>
        public SoftwareStream(byte dataFormatIdentifier, Stream stream) : this(dataFormatIdentifier, stream, stream != null ? stream.Length : 0)
        {
        }
        public SoftwareStream(byte dataFormatIdentifier, Stream stream, long uncompressedSize)
        {
            // With identifier 0 (no compression) the uncompressed size has to equal the stream
            // length; other formats may differ.
            if (stream != null && dataFormatIdentifier == 0 && uncompressedSize != stream.Length)
            {
                throw log.Error(new ArgumentException("No compression but uncompressedSize different from data length."));
            }

            DataFormatIdentifier = dataFormatIdentifier;
            Stream = stream;
            UncompressedSize = uncompressedSize;
        }
        /// <summary>
        /// Stream data length
        /// </summary>
        public long Length { get { return Stream.Length; } }

        /// <summary>
        /// Length of data stream when uncompressed.
        /// </summary>
        public long UncompressedSize { get; private set; }

        /// <summary>
        /// Data format identification
        /// </summary>
        /// <remarks>
        /// ISO-14229-1:2013, E.7.2 dataFormatIdentifier values
        /// Defined values
        /// 0x00 = no compressing and no encrypting.
        /// 0x01 = vendor specific
        /// Example how to specify a separate data compressing and/or encrypting:
        /// 0x10 = compress (uses method A)
        /// 0x20 = encrypt (uses method B)
        /// 0x30 = compress (uses method A) + encrypt (uses method B)
        /// 0x40 = compress (uses method B)
        /// 0x50 = compress (uses method B) + encrypt (uses method A)
        /// </remarks>
        public byte DataFormatIdentifier { get; private set; }

        /// <summary>
        /// Stream with software data.
        /// </summary>
        public Stream Stream { get; private set; }

        public void Dispose()
        {
            // The stream is set to null after it is disposed, so a second Dispose does nothing,
            // while Length then throws.
            if (Stream != null)
            {
                Stream.Dispose();
                Stream = null;
            }
        }

        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(SoftwareStream)));
    }
}
