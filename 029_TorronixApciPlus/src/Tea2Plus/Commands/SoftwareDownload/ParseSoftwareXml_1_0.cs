using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload
{
    /// <summary>
    /// Class to reads SoftwareXml
    /// </summary>
    internal class ParseSoftwareXml_1_0 : IParseSoftwareXml
    {
        /// <summary>
        /// Parsed blocks are handed to this instance, which also supplies the file root and the
        /// data stream source.
        /// </summary>
        Software software;

        public ParseSoftwareXml_1_0(Software software)
        {
            this.software = software;
        }

        private const string FileTag = "File";
        private const string AddressTag = "Address";
        private const string CompressionMethodTag = "CompressionMethod";
        private const string EncryptionMethodTag = "EncryptionMethod";
        private const string UncompressedSizeTag = "UncompressedSize";
        private const string StreamIdTag = "StreamId";
        private const string AddressOffsetTag = "AddressOffset";

        /// <summary>
        /// Read a binary data from the xml file.
        /// </summary>
        /// <param name="reader">the xml reader</param>
        /// <param name="createHexData">delegate to create a binary data</param>
        public void ReadHexDataStream(XmlReader reader, CreateHexDataDelegate createHexData)
        {
            // A hex stream element without a StreamId attribute is skipped silently.
            string key = reader.GetAttribute(StreamIdTag);
            string address_offset = reader.GetAttribute(AddressOffsetTag);

            if (key != null)
            {
                ReadCompressionAttributes(reader, out byte? dataFormatIdentifier, out long? uncompressedSize);

                // The stream is not disposed here; ownership passes to the software through
                // LoadData.
                Stream file = software.dataStreamSource.GetStream(key);

                software.LoadData(address_offset, createHexData, file, dataFormatIdentifier, uncompressedSize);
            }
        }

        /// <summary>
        /// Read a binary data from the xml file.
        /// </summary>
        /// <param name="reader">the xml reader</param>
        /// <param name="createHexData">delegate to create a binary data</param>
        public void ReadHexData(XmlReader reader, CreateHexDataDelegate createHexData)
        {
            string Filename = reader.GetAttribute(FileTag);
            string address_offset = reader.GetAttribute(AddressOffsetTag);

            if (Filename != null)
            {
                ReadCompressionAttributes(reader, out byte? dataFormatIdentifier, out long? uncompressedSize);

                // File names are relative to the file root of the software description.
                Filename = Path.Combine(software.FileRoot, Filename);

                // The file is closed as soon as the hex data is loaded, so LoadData must finish
                // reading before it returns.
                using (Stream file = File.Open(Filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    software.LoadData(address_offset, createHexData, file, dataFormatIdentifier, uncompressedSize);
                }
            }
        }

        /// <summary>
        /// Read a binary data from the xml file.
        /// </summary>
        /// <param name="reader">the xml reader</param>
        public void ReadBinaryData(XmlReader reader)
        {
            string fileName = reader.GetAttribute(FileTag);
            string address = reader.GetAttribute(AddressTag);

            // Both File and Address are required; an element missing either is skipped without
            // error.
            if (fileName != null && address != null)
            {
                ReadCompressionAttributes(reader, out byte? dataFormatIdentifier, out long? uncompressedSize);

                uint address_u;

                // Addresses wider than 32 bits are accepted: only the low 32 bits are kept, so
                // "1A0000000" becomes 0xA0000000.
                if (!uint.TryParse(address, NumberStyles.HexNumber, null, out address_u))
                {
                    ulong value;

                    if (!ulong.TryParse(address, NumberStyles.HexNumber, null, out value))
                    {
                        throw new FormatException("Invalid hexadecimal value for address: '" + address + "'");
                    }

                    address_u = (uint)(value & 0xffffffff);

                }

                // This stream stays open after the call; the software takes ownership of it.
                Stream dataStream = File.Open(Path.Combine(software.FileRoot, fileName), FileMode.Open, FileAccess.Read, FileShare.Read);

                software.LoadData(dataFormatIdentifier, address_u, dataStream, uncompressedSize);
            }
        }

        /// <summary>
        /// Read a binary data from the xml file.
        /// </summary>
        /// <param name="reader">the xml reader</param>
        public void ReadBinaryDataStream(XmlReader reader)
        {
            string key = reader.GetAttribute(StreamIdTag);
            string address = reader.GetAttribute(AddressTag);

            if (key != null && address != null)
            {
                ReadCompressionAttributes(reader, out byte? dataFormatIdentifier, out long? uncompressedSize);

                // Unlike the file variant, an address over 32 bits fails here with an overflow
                // exception.
                uint address_u = uint.Parse(address, NumberStyles.HexNumber);

                Stream dataStream = software.dataStreamSource.GetStream(key);

                software.LoadData(dataFormatIdentifier, address_u, dataStream, uncompressedSize);
            }
        }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported,implemented due to interface</exception>
        /// <param name="reader">the xml reader</param>
        [Obsolete("Not supported,implemented due to interface")]
        public void ReadBinaryArchive(XmlReader reader)
        {
            // Version 1.0 descriptions have no binary archive elements, so these members exist
            // only to satisfy the interface.
            throw new NotSupportedException("Not supported,implemented due to interface");
        }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported,implemented due to interface</exception>
        /// <param name="reader">the xml reader</param>
        [Obsolete("Not supported,implemented due to interface")]
        public void ReadBinaryArchiveStream(XmlReader reader)
        {
            throw new NotSupportedException("Not supported,implemented due to interface");
        }


        /// <summary>
        /// Read compression and encryption methods
        /// </summary>
        /// <param name="reader">the Xml Reader</param>
        /// <param name="dataFormatIdentifier">the dataFormatIdentifier</param>
        /// <param name="uncompressedSize">the uncompressedSize</param>
        /// <exception cref="XmlMissingTagException"></exception>
        /// <exception cref="XmlInvalidTagException"></exception>
        private static void ReadCompressionAttributes(XmlReader reader, out byte? dataFormatIdentifier, out long? uncompressedSize)
        {
            dataFormatIdentifier = null;
            uncompressedSize = null;

            string attributeString = reader.GetAttribute(CompressionMethodTag);

            byte compressionMethod = 0;

            if (attributeString != null)
            {
                // Methods are decimal bytes; a value over 255 or non-numeric text throws.
                compressionMethod = byte.Parse(attributeString);
            }

            byte encryptionMethod = 0;

            attributeString = reader.GetAttribute(EncryptionMethodTag);

            if (attributeString != null)
            {
                encryptionMethod = byte.Parse(attributeString);
            }

            // With both methods zero the identifier stays null, meaning plain data.
            if (compressionMethod > 0 || encryptionMethod > 0)
            {
                dataFormatIdentifier = ToIdentifier(compressionMethod, encryptionMethod);
            }

            attributeString = reader.GetAttribute(UncompressedSizeTag);

            if (attributeString != null)
            {
                // The size is hex text, so "5ED200" is 6214144 bytes.
                uncompressedSize = long.Parse(attributeString, NumberStyles.HexNumber);
            }

            // Validation runs after both values are read so it can check them together.
            ValidateUncompressedSize(dataFormatIdentifier, uncompressedSize);
        }

        /// <summary>
        /// Converts from compression method and encryption method to dataFormatIdentifier (hex type)
        /// </summary>
        /// <param name="compressionMethod">Compression method as defined in ISO 14229-1:2013, service 0x21</param>
        /// <param name="encryptionMethod">encryption method as defined in ISO 14229-1:2013, service 0x23</param>
        /// <returns>the data format identifier</returns>
        private static byte ToIdentifier(byte compressionMethod, byte encryptionMethod)
        {
            // Compression takes the high nibble and encryption the low one: compression 1 with
            // encryption 2 gives 0x12. Values above 15 overlap the other nibble or are cut off.
            return (byte)((compressionMethod << 4) | encryptionMethod);
        }

        /// <summary>
        /// Check that all necessary attributes are present
        /// </summary>
        /// <param name="dataFormatIdentifier">the dataFormatIdentifier</param>
        /// <param name="uncompressedSize">The uncompressedSize</param>
        /// <exception cref="XmlMissingTagException"></exception>
        /// <exception cref="XmlInvalidTagException"></exception>
        private static void ValidateUncompressedSize(byte? dataFormatIdentifier, long? uncompressedSize)
        {
            // Manipulated data needs its original size, since the stored length alone cannot tell
            // how much data it yields.
            if ((int?)dataFormatIdentifier > 0 && uncompressedSize == null)
            {
                string message = string.Format("Could not find XML attribute \"{0}\". {1}", UncompressedSizeTag, "Attribute must be included in XML if encryption and/or compression is used.");
                throw log.Error(new XmlMissingTagException(UncompressedSizeTag, message));
            }

            // A size on plain data is rejected so the two attributes always agree.
            if (dataFormatIdentifier == null && uncompressedSize != null)
            {
                string message = string.Format("Invalid XML attribute \"{0}\". {1}", UncompressedSizeTag, "Uncompressed size must not be included in XML if no encryption or compression is used.");
                throw log.Error(new XmlInvalidTagException(UncompressedSizeTag, message));
            }
        }
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Software)));

    }
}
