/*
 * Reads one element of a software description XML per call and hands the binary data it points to
 * over to the shared Software object. Each public Read method is called with the reader on an
 * element. It reads that element's attributes and, for the hex and archive elements, may step into
 * one child element (DataManipulation or BinaryContent) that lists the compression and encryption
 * methods and per-block original sizes. It then opens the data, either as a file under
 * Software.FileRoot or from Software.dataStreamSource by stream id, and passes it to a LoadData or
 * LoadBinaryArchive overload. The binary elements carry their compression settings as flat
 * attributes instead; these are packed into one data format identifier and checked against
 * OriginalSize. Reading a child element moves the reader forward, so after such a call the caller
 * finds the reader past that child rather than on the original element.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;


namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload
{
    /// <summary>
    /// Class to reads SoftwareXml
    /// </summary>
    internal class ParseSoftwareXml_1_1 : IParseSoftwareXml
    {
        /// <summary>
        /// Element and attribute names exactly as they appear in the XML; OriginalSize is used both
        /// as a flat attribute on binary elements and on each Block inside a child element.
        /// </summary>
        private const string FileTag = "File";
        private const string AddressTag = "Address";
        private const string CompressionMethodTag = "CompressionMethod";
        private const string EncryptionMethodTag = "EncryptionMethod";
        private const string OriginalSizeTag = "OriginalSize";
        private const string NameTag = "Name";
        private const string StreamIdTag = "StreamId";
        private const string AddressOffsetTag = "AddressOffset";
        private const string DataManipulationTag = "DataManipulation";
        private const string BinaryContentTag = "BinaryContent";
        private const string StartAddressTag = "StartAddress";
        private const string BlockTag = "Block";

        /// <summary>
        /// Target of every Read method: it supplies FileRoot and dataStreamSource and receives the
        /// loaded data. It is only assigned in the constructor.
        /// </summary>
        private Software software;

        public ParseSoftwareXml_1_1(Software software)
        {
            this.software = software;
        }

        /// <summary>
        /// Read a binary data from the xml file.
        /// </summary>
        /// <param name="reader">the xml reader</param>
        /// <param name="createHexData">delegate to create a binary data</param>
        /// <exception cref="DataStreamSourceMissingException"></exception>
        /// <exception cref="DataStreamNotFoundException"></exception>
        /// <exception cref="DataStreamUnknownLengthException"></exception>
        public void ReadHexDataStream(XmlReader reader, CreateHexDataDelegate createHexData)
        {
            // The stream id selects the data in dataStreamSource. An element without StreamId is
            // skipped without error, and the reader is not moved.
            string key = reader.GetAttribute(StreamIdTag);
            string address_offset = reader.GetAttribute(AddressOffsetTag);

            if (key != null)
            {
                DataManipulation? dataManipulation = null;
                
                // A self-closing element has no child, so nothing is read. After one Read, a
                // greater Depth means the reader is on the first node inside the element.
                // Otherwise the element was empty and the reader has reached its end tag.
                if (reader.IsEmptyElement == false)
                {
                    int depth = reader.Depth;
                    reader.Read();
                    if (reader.Depth > depth)
                    {
                        // If that first inner node is not a DataManipulation element, the helper
                        // returns null and the data is loaded without manipulation.
                        dataManipulation = ReadCompressionAttributes(reader);
                        // Steps off the node where the helper stopped, normally the
                        // DataManipulation end tag.
                        reader.Read();
                    }
                }

                // These checks run in order: no source configured, then an unknown id (GetStream
                // returned null), then an unusable stream. Each one throws before Software is
                // touched.
                if (software.dataStreamSource == null)
                {
                    throw new DataStreamSourceMissingException();
                }

                Stream file = software.dataStreamSource.GetStream(key);

                if (file == null)
                {
                    throw new DataStreamNotFoundException(key);
                }

                // A stream that cannot seek gives no length. It is accepted only when a
                // DataManipulation child was read, because its Block sizes are then the size
                // information passed on.
                if (file.CanSeek == false && dataManipulation == null)
                {
                    throw new DataStreamUnknownLengthException();
                }

                // The address offset is passed as the raw attribute string, or null if it is
                // absent; the stream is not closed here.
                software.LoadData(address_offset, createHexData, file, dataManipulation);
            }
        }

        /// <summary>
        /// Read a binary data from the xml file.
        /// </summary>
        /// <param name="reader">the xml reader</param>
        /// <param name="createHexData">delegate to create a binary data</param>
        public void ReadHexData(XmlReader reader, CreateHexDataDelegate createHexData)
        {
            // The File attribute is resolved against FileRoot. A missing File attribute makes the
            // whole element a no-op.
            string fileName = reader.GetAttribute(FileTag);
            string addressOffset = reader.GetAttribute(AddressOffsetTag);

            if (fileName != null)
            {
                DataManipulation? dataManipulation = null;
                
                if (reader.IsEmptyElement == false)
                {
                    int depth = reader.Depth;
                    reader.Read();
                    if (reader.Depth > depth)
                    {
                        dataManipulation = ReadCompressionAttributes(reader);
                        reader.Read();
                    }
                }

                // Path.Combine returns fileName unchanged when it is already an absolute path, so
                // absolute paths bypass FileRoot.
                fileName = Path.Combine(software.FileRoot, fileName);

                // The file is closed as soon as LoadData returns, so whatever LoadData needs from
                // it has to be read before then.
                using (Stream file = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    software.LoadData(addressOffset, createHexData, file, dataManipulation);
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
            // Both File and Address are required; if either is missing, the element is ignored.
            if (fileName != null && address != null)
            {
                // Compression settings come from flat attributes on this element, not from a child
                // element, and the reader is not moved.
                ReadCompressionAttributes(reader, out byte? dataFormatIdentifier, out long? originalSize);

                uint address_u;
                // The address is hex without a 0x prefix, which HexNumber does not accept. Values
                // wider than 32 bits are kept to their low 32 bits: "1A0000000" parses as
                // 0x1A0000000 and becomes 0xA0000000.
                if (!uint.TryParse(address, NumberStyles.HexNumber, null, out address_u))
                {
                    ulong value;
                    if (!ulong.TryParse(address, NumberStyles.HexNumber, null, out value))
                    {
                        throw new FormatException("Invalid hexadecimal value for address: '" + address + "'");
                    }

                    address_u = (uint)(value & 0xffffffff);

                }
                // The stream is not closed here; it is handed to Software.LoadData.
                Stream dataStream = File.Open(Path.Combine(software.FileRoot, fileName), FileMode.Open, FileAccess.Read, FileShare.Read);

                software.LoadData(dataFormatIdentifier, address_u, dataStream, originalSize);
            }
        }

        /// <summary>
        /// Read a binary data from the xml file.
        /// </summary>
        /// <param name="reader">the xml reader</param>
        /// <exception cref="DataStreamSourceMissingException"></exception>
        /// <exception cref="DataStreamNotFoundException"></exception>
        public void ReadBinaryDataStream(XmlReader reader)
        {
            string key = reader.GetAttribute(StreamIdTag);
            string address = reader.GetAttribute(AddressTag);

            if (key != null && address != null)
            {
                ReadCompressionAttributes(reader, out byte? dataFormatIdentifier, out long? originalSize);
                
                // Here the address must fit 32 bits: a wider hex value makes uint.Parse throw
                // OverflowException, and a non-hex value throws FormatException.
                uint address_u = uint.Parse(address, NumberStyles.HexNumber);

                if (software.dataStreamSource == null)
                {
                    throw new DataStreamSourceMissingException();
                }

                Stream file = software.dataStreamSource.GetStream(key);

                if (file == null)
                {
                    throw new DataStreamNotFoundException(key);
                }

                software.LoadData(dataFormatIdentifier, address_u, file, originalSize);
            }
        }

        /// <summary>
        /// Read a the binary archive from the xml file.
        /// </summary>
        /// <param name="reader">the xml reader</param>
        public void ReadBinaryArchive(XmlReader reader)
        {
            string path = reader.GetAttribute(FileTag);
            // The offset is parsed before the File check, so a bad AddressOffset throws even for
            // an element that would otherwise be skipped.
            uint addressOffset = GetAddressOffset(reader);


            if (path != null)
            {
                BinaryContent? binaryContent = null;
                
                // Same child-reading pattern as the hex readers, but it expects a BinaryContent
                // element.
                if (reader.IsEmptyElement == false)
                {
                    int depth = reader.Depth;
                    reader.Read();
                    if (reader.Depth > depth)
                    {
                        binaryContent = ReadBinaryContentAttributes(reader);
                        reader.Read();
                    }
                }

                if(binaryContent == null)
                {
                    throw new NullReferenceException("TODO");
                }

                path = Path.Combine(software.FileRoot, path);

                // The opened stream is passed to LoadBinaryArchive and is not closed in this
                // method.
                Stream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);

                software.LoadBinaryArchive(addressOffset, stream, binaryContent);
            }
        }

        /// <summary>
        /// Returns 0 when AddressOffset is absent; otherwise parses it as 32-bit hex, e.g. "1000"
        /// gives 0x1000 (4096).
        /// </summary>
        private static uint GetAddressOffset(XmlReader reader) 
        {
            string value = reader.GetAttribute(AddressOffsetTag);

            if (value != null) 
            {
                return uint.Parse(value, NumberStyles.HexNumber);
            }
            return default;
        }

        /// <summary>
        /// Read the binary archive from the xml file.
        /// </summary>
        /// <param name="reader">the xml reader</param>
        public void ReadBinaryArchiveStream(XmlReader reader)
        {
            string key = reader.GetAttribute(StreamIdTag);
            uint addressOffset = GetAddressOffset(reader);


            if (key != null)
            {
                BinaryContent? binaryContent = null;

                if (reader.IsEmptyElement == false)
                {
                    int depth = reader.Depth;
                    reader.Read();
                    if (reader.Depth > depth)
                    {
                        binaryContent = ReadBinaryContentAttributes(reader);
                        reader.Read();
                    }
                }

                if(binaryContent == null)
                {
                    throw new NullReferenceException("TODO");
                } 
                
                // Passes the stream id itself, not an opened stream, and makes none of the
                // dataStreamSource checks that the other stream readers make.
                software.LoadBinaryArchive(addressOffset, key, binaryContent);
            }
        }


        /// <summary>
        /// Read compression and encryption methods
        /// </summary>
        /// <param name="reader">the Xml Reader</param>
        /// <param name="dataFormatIdentifier">the dataFormatIdentifier</param>
        /// <param name="originalSize">the originalSize</param>
        /// <exception cref="XmlMissingTagException"></exception>
        /// <exception cref="XmlInvalidTagException"></exception>
        private static void ReadCompressionAttributes(XmlReader reader, out byte? dataFormatIdentifier, out long? originalSize)
        {
            // Both outputs start as null, so absent attributes mean no identifier and no size.
            dataFormatIdentifier = null;
            originalSize = null;

            string attributeString = reader.GetAttribute(CompressionMethodTag);

            byte compressionMethod = 0;

            if (attributeString != null)
            {
                // The method values are decimal, unlike OriginalSize, which is hex.
                compressionMethod = byte.Parse(attributeString);
            }

            byte encryptionMethod = 0;

            attributeString = reader.GetAttribute(EncryptionMethodTag);

            if (attributeString != null)
            {
                encryptionMethod = byte.Parse(attributeString);
            }

            // When both methods are 0 the identifier stays null rather than 0, and the validation
            // below depends on that.
            if (compressionMethod > 0 || encryptionMethod > 0)
            {
                dataFormatIdentifier = ToIdentifier(compressionMethod, encryptionMethod);
            }

            attributeString = reader.GetAttribute(OriginalSizeTag);

            if (attributeString != null)
            {
                // Example: OriginalSize="5ED200" gives 6214144 bytes.
                originalSize = long.Parse(attributeString, NumberStyles.HexNumber);
            }

            ValidateUncompressedSize(dataFormatIdentifier, originalSize);
        }

        /// <summary>
        /// Converts from compression method and encryption method to dataFormatIdentifier (hex type)
        /// </summary>
        /// <param name="compressionMethod">Compression method as defined in ISO 14229-1:2013, service 0x21</param>
        /// <param name="encryptionMethod">encryption method as defined in ISO 14229-1:2013, service 0x23</param>
        /// <returns>the data format identifier</returns>
        private static byte ToIdentifier(byte compressionMethod, byte encryptionMethod)
        {
            // Compression goes to the high nibble and encryption to the low one: compression 1
            // with encryption 2 gives 0x12. Neither value is range-checked, and the cast keeps
            // only the low 8 bits.
            return (byte)((compressionMethod << 4) | encryptionMethod);
        }

        /// <summary>
        /// Check that all necessary attributes are present
        /// </summary>
        /// <param name="dataFormatIdentifier">the dataFormatIdentifier</param>
        /// <param name="originalSize">The originalSize</param>
        /// <exception cref="XmlMissingTagException"></exception>
        /// <exception cref="XmlInvalidTagException"></exception>
        private static void ValidateUncompressedSize(byte? dataFormatIdentifier, long? originalSize)
        {
            // A null identifier makes the int? comparison false. OriginalSize is therefore
            // required only when an identifier was set, and forbidden when none was.
            if ((int?)dataFormatIdentifier > 0 && originalSize == null)
            {
                string message = string.Format("Could not find XML attribute \"{0}\". {1}", OriginalSizeTag, "Attribute must be included in XML if encryption and/or compression is used.");
                throw log.Error(new XmlMissingTagException(OriginalSizeTag, message));
            }

            if (dataFormatIdentifier == null && originalSize != null)
            {
                string message = string.Format("Invalid XML attribute \"{0}\". {1}", OriginalSizeTag, "Uncompressed size must not be included in XML if no encryption or compression is used.");
                throw log.Error(new XmlInvalidTagException(OriginalSizeTag, message));
            }
        }

        /// <summary>
        /// Reads Data Manipulations
        /// </summary>
        /// <param name="reader">Xml Reader</param>
        /// <returns>Data Manipulations</returns>
        private static DataManipulation? ReadCompressionAttributes(XmlReader reader)
        {
            // <DataManipulation CompressionMethod="0" EncryptionMethod="0">
            //    <Block StartAddress="A0000000" OriginalSize="5ED200" />
            // </DataManipulation>

            if (reader.LocalName == DataManipulationTag)
            {
                // Both method attributes are required here. byte.Parse throws
                // ArgumentNullException if either one is missing.
                DataManipulation result = new DataManipulation(byte.Parse(reader.GetAttribute(CompressionMethodTag)), byte.Parse(reader.GetAttribute(EncryptionMethodTag)));
                
                // Reads forward, collecting every Block start element, until a node named
                // DataManipulation, normally its end tag, or the end of input is reached.
                // StartAddress is 32-bit hex and OriginalSize is 64-bit hex.
                for (bool cont = reader.Read(); cont && reader.LocalName != DataManipulationTag; cont = reader.Read())
                {
                    if (reader.IsStartElement() && reader.LocalName == BlockTag)
                    {
                        result.AddBlockInfo(
                            uint.Parse(reader.GetAttribute(StartAddressTag),  NumberStyles.HexNumber),
                            long.Parse(reader.GetAttribute(OriginalSizeTag), NumberStyles.HexNumber));
                    }
                }

                return result;
            }

            // Null means the reader was not on a DataManipulation element, and the reader is not
            // moved.
            return null;
        }

        /// <summary>
        /// Reads the binary content description
        /// </summary>
        /// <param name="reader">Xml Reader</param>
        /// <returns>Binary content</returns>
        private static BinaryContent? ReadBinaryContentAttributes(XmlReader reader)
        {
            // <BinaryContent CompressionMethod="0" EncryptionMethod="0">
            //    <Block StartAddress="A0000000" OriginalSize="5ED200" />
            // </BinaryContent>

            if (reader.LocalName == BinaryContentTag)
            {
                // Same scheme as the DataManipulation reader; both method attributes are required.
                BinaryContent result = new BinaryContent(byte.Parse(reader.GetAttribute(CompressionMethodTag)), byte.Parse(reader.GetAttribute(EncryptionMethodTag)));

                for (bool cont = reader.Read(); cont && reader.LocalName != BinaryContentTag; cont = reader.Read())
                {
                    if (reader.IsStartElement() && reader.LocalName == BlockTag)
                    {

                        uint startAddress = uint.Parse(reader.GetAttribute(StartAddressTag), NumberStyles.HexNumber);
                        long originalSize = long.Parse(reader.GetAttribute(OriginalSizeTag), NumberStyles.HexNumber);
                        // Name is optional. Without it, BinaryContent.CreateEntryName derives the
                        // entry name from the parsed start address.
                        string name = reader.GetAttribute(NameTag) ?? BinaryContent.CreateEntryName(startAddress);
                        result.AddBlockInfo
                        (
                            name,
                            startAddress,
                            originalSize
                        );
                    }
                }

                return result;
            }

            return null;
        }
        /// <summary>
        /// Used by ValidateUncompressedSize, which throws whatever log.Error returns for the
        /// exception passed to it; log entries are tagged with the Software type.
        /// </summary>
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Software)));

    }
}
