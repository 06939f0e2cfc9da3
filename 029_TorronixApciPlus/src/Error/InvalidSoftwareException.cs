/*
 * Reports rejected software data with caller-supplied text. The compression method, encryption
 * method and data block count are kept as properties, but none of the three appears in the
 * message.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class InvalidSoftwareException : Exception
    {
        internal InvalidSoftwareException(string txt, byte compressionMethod, byte encryptionMethod, uint numberOfDataBlocks)
            : base(txt)
        {
            CompressionMethod = compressionMethod;
            EncryptionMethod = encryptionMethod;
            NumberOfDataBlocks = numberOfDataBlocks;
        }

        public byte CompressionMethod { get; private set; }

        public byte EncryptionMethod { get; private set; }

        public uint NumberOfDataBlocks { get; private set; }
    }
}
