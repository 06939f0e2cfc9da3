using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using SharpCompress.Archives;
using SharpCompress.Common;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload
{
    public class Software : Architecture.Commands.SoftwareDownload.ISoftware, IDisposable, IApciPlusXmlSerializable
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Software)));

        internal const string XmlElement = "Software";
        private const string BinaryDataTag = "BinaryData";
        private const string BinaryArchiveTag = "BinaryArchive";
        private const string BinaryArchiveStreamTag = "BinaryArchiveStream";
        private const string IntelhexDataTag = "IntelhexData";
        private const string SRecordDataTag = "SRecordData";
        private const string BinaryDataStreamTag = "BinaryDataStream";
        private const string IntelhexDataStreamTag = "IntelhexDataStream";
        private const string SRecordDataStreamTag = "SRecordDataStream";
        private const string MemoryIdTag = "MemoryId";
        private const string SignatureTag = "Signature";
        private const string SignatureSaveTag = "SaveSignature";
        private const string ModuleTypeTag = "ModuleType";

        private const string MaximumFlashEraseTimeTag = "MaximumFlashEraseTime";
        private const string MaximumSignatureCalculationTimeTag = "MaximumSignatureCalculationTime";

        private SortedList<uint, ISoftwareStream> streams;
        private int current;
        internal IDataStreamSource dataStreamSource;
        internal string schemaVersion = "1.0";

        private bool IsLoaded { get; set; }

        public string FileRoot { get; set; } = "";

        private void InitMutables()
        {
            MemoryIdentifier = 0x00;
            Signature = null;
            SaveSignature = 0x00;
            ComponentProgrammingTimeouts = new Architecture.Commands.SoftwareDownload.ComponentProgrammingTimeouts();
        }

        /// <summary>
        /// List of disposables to be disposed when clearing components.
        /// </summary>
        private List<IDisposable> disposables = new List<IDisposable>();

        /// <summary>
        /// Initialize an instance of the <see cref="Software"/> class.
        /// </summary>
        public Software()
        {
            InitMutables();
            Init();
        }

        /// <summary>
        /// Initialize an instance of the <see cref="Software"/> class, lazy from given <see cref="IDataStreamSource"/>.
        /// </summary>
        internal Software(IDataStreamSource dataStreamSource)
        {
            InitMutables();
            Init(dataStreamSource);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software"/> class, where certain parts of
        /// the HEX data is compressed and/or encrypted.
        /// </summary>
        /// <param name="hexData">The hex data.</param>
        /// <param name="addressOffset">The address offset (usually zero).</param>
        public Software(IHexData hexData, uint addressOffset)
        {
            InitMutables();
            Init(hexData, addressOffset);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software"/> class, where certain parts of
        /// the HEX data is compressed and/or encrypted.
        /// </summary>
        /// <param name="hexData">The hex data.</param>
        /// <param name="addressOffset">The address offset (usually zero).</param>
        /// <param name="compressionMethod">The compression method.</param>
        /// <param name="encryptionMethod">The encryption method.</param>
        /// <param name="uncompressedSize">Size of the uncompressed.</param>
        public Software(IHexData hexData,
                                uint addressOffset, 
                                byte compressionMethod,
                                byte encryptionMethod, 
                                long uncompressedSize) : this(
            hexData, addressOffset, ToIdentifier(compressionMethod, encryptionMethod), uncompressedSize)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software" /> class, using a dictionary to denote what part of the
        /// hexData is what kind.
        /// </summary>
        /// <param name="hexData">The hex data.</param>
        /// <param name="addressOffset">The address offset (usually zero).</param>
        /// <param name="dataManipulation">The data manipulation.</param>
        public Software(IHexData hexData, uint addressOffset, 
            Architecture.Commands.SoftwareDownload.DataManipulation dataManipulation)
        {
            InitMutables();
            Init(hexData, addressOffset, dataManipulation);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software"/> class, where certain parts of
        /// the HEX data is compressed and/or encrypted.
        /// </summary>
        /// <param name="hexData">The hex data.</param>
        /// <param name="addressOffset">The address offset (usually zero).</param>
        /// <param name="compressionMethod">The compression method.</param>
        /// <param name="encryptionMethod">The encryption method.</param>
        /// <param name="uncompressedSize">Size of the uncompressed.</param>
        /// <param name="memoryIdentifier">The memory identifier.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="saveSignature">A flag indicating whether or not to save the signature.</param>
        /// <param name="moduleType">The module type.</param>
        public Software(IHexData hexData,
            uint addressOffset,
            byte compressionMethod,
            byte encryptionMethod,
            long uncompressedSize,
            byte memoryIdentifier,
            byte[] signature,
            byte saveSignature,
            ModuleType moduleType) : this(
            hexData, addressOffset, ToIdentifier(compressionMethod, encryptionMethod), uncompressedSize, memoryIdentifier, signature, saveSignature, moduleType)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software"/> class.
        /// </summary>
        /// <param name="hexData">The hex data.</param>
        /// <param name="addressOffset">The address offset (usually zero).</param>
        /// <param name="dataFormatIdentifier">Data format identifier</param>
        /// <param name="uncompressedSize">The total, achieved after decompression, size of the used binary data.</param>
        internal Software(IHexData hexData, uint addressOffset, byte dataFormatIdentifier, long uncompressedSize)
        {
            InitMutables();
            Init(hexData, addressOffset, dataFormatIdentifier, uncompressedSize);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software"/> class.
        /// </summary>
        /// <param name="hexData">The hex data.</param>
        /// <param name="addressOffset">The address offset (usually zero).</param>
        /// <param name="dataFormatIdentifier">Data format identifier</param>
        /// <param name="uncompressedSize">The total, achieved after decompression, size of the used binary data.</param>
        /// <param name="memoryIdentifier">The memory identifier.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="saveSignature">A flag indicating whether or not to save the signature.</param>
        /// <param name="moduleType">The module type.</param>
        internal Software(IHexData hexData, 
                                uint addressOffset, 
                                byte dataFormatIdentifier, 
                                long uncompressedSize, 
                                byte memoryIdentifier, 
                                byte[] signature, 
                                byte saveSignature,
                                ModuleType moduleType)
        {
            InitMutables();
            Init(hexData, addressOffset, dataFormatIdentifier, uncompressedSize, memoryIdentifier, signature, saveSignature, moduleType);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software" /> class, using a dictionary to denote what part of the
        /// hexData is what kind.
        /// </summary>
        /// <param name="hexData">The hex data.</param>
        /// <param name="addressOffset">The address offset (usually zero).</param>
        /// <param name="dataManipulation">The data manipulation.</param>
        /// <param name="memoryIdentifier">The memory identifier.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="saveSignature">A flag indicating whether or not to save the signature.</param>
        /// <param name="moduleType">The module type.</param>
        public Software(
                                IHexData hexData, 
                                uint addressOffset, 
                                Architecture.Commands.SoftwareDownload.DataManipulation dataManipulation, 
                                byte memoryIdentifier, 
                                byte[] signature, 
                                byte saveSignature,
                                ModuleType moduleType)
        {
            InitMutables();
            Init(hexData, addressOffset, dataManipulation, memoryIdentifier, signature, saveSignature, moduleType);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software"/> class starting from the given address.
        /// </summary>
        /// <param name="startAddress">The start address of the received binary data.</param>
        /// <param name="stream">The stream of binary data, starting from StartAddress.</param>
        public Software(
            uint startAddress, 
            Stream stream)
        {
            InitMutables();
            Init(startAddress, stream);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software" /> class starting from the given address.
        /// </summary>
        /// <param name="startAddress">The start address of the binary data.</param>
        /// <param name="stream">The file stream of binary data, starting from the StartAddress.</param>
        /// <param name="compressionMethod">The compression method.</param>
        /// <param name="encryptionMethod">The encryption method.</param>
        /// <param name="uncompressedSize">Size of the uncompressed file.</param>
        public Software(
            uint startAddress,
            Stream stream,
            byte compressionMethod,
            byte encryptionMethod,
            long uncompressedSize) : this(
            startAddress, stream, ToIdentifier(compressionMethod, encryptionMethod), uncompressedSize)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software" /> class starting from the given address.
        /// </summary>
        /// <param name="startAddress">The start address of the binary data.</param>
        /// <param name="stream">The file stream of binary data, starting from the StartAddress.</param>
        /// <param name="compressionMethod">The compression method.</param>
        /// <param name="encryptionMethod">The encryption method.</param>
        /// <param name="uncompressedSize">Size of the uncompressed file.</param>
        /// <param name="memoryIdentifier">The memory identifier.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="saveSignature">A flag indicating whether or not to save the signature.</param>
        /// <param name="moduleType">The module type.</param>
        public Software(
                            uint startAddress,
                            Stream stream, 
                            byte compressionMethod,
                            byte encryptionMethod, 
                            long uncompressedSize,
                            byte memoryIdentifier,
                            byte[] signature,
                            byte saveSignature, 
                            ModuleType moduleType) : this(
            startAddress, stream, ToIdentifier(compressionMethod, encryptionMethod), uncompressedSize, memoryIdentifier, signature, saveSignature, moduleType)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software" /> class starting from the given address.
        /// </summary>
        /// <param name="startAddress">The start address of the binary data.</param>
        /// <param name="stream">The file stream of binary data, starting from the StartAddress.</param>
        /// <param name="dataFormatIdentifier">Data format identifier</param>
        /// <param name="uncompressedSize">Size of the uncompressed file.</param>
        internal Software(uint startAddress, Stream stream, 
            byte dataFormatIdentifier, long uncompressedSize)
        {
            InitMutables();
            Init(startAddress, stream, dataFormatIdentifier, uncompressedSize);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software" /> class starting from the given address.
        /// </summary>
        /// <param name="startAddress">The start address of the binary data.</param>
        /// <param name="stream">The file stream of binary data, starting from the StartAddress.</param>
        /// <param name="dataFormatIdentifier">Data format identifier</param>
        /// <param name="uncompressedSize">Size of the uncompressed file.</param>
        /// <param name="memoryIdentifier">The memory identifier.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="saveSignature">A flag indicating whether or not to save the signature.</param>
        /// <param name="moduleType">The module type.</param>
        internal Software(
                            uint startAddress, 
                            Stream stream, 
                            byte dataFormatIdentifier, long uncompressedSize, 
                            byte memoryIdentifier, byte[] signature, byte saveSignature, 
                            ModuleType moduleType)
        {
            InitMutables();
            Init(startAddress, stream, dataFormatIdentifier, uncompressedSize, memoryIdentifier, signature, saveSignature, moduleType);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software" /> class.
        /// </summary>
        /// <param name="recordType">The HEX record type.</param>
        /// <param name="stream"> Readable HEX format <see cref="Stream"/> .</param>
        /// <param name="addressOffset">The address offset (usually zero).</param>
        /// <param name="dataManipulation">The data manipulation.</param>
        /// <param name="memoryIdentifier">The memory identifier.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="saveSignature">A flag indicating whether or not to save the signature.</param>
        /// <param name="moduleType">The module type.</param>
        public Software(
            RecordType recordType,
            Stream stream,
            uint addressOffset,
            Architecture.Commands.SoftwareDownload.DataManipulation dataManipulation,
            byte memoryIdentifier,
            byte[] signature,
            byte saveSignature,
            ModuleType moduleType)
        {
            InitMutables();

            // Binary data becomes a single block, using the map's size at addressOffset as its
            // uncompressed size.
            if (recordType == RecordType.BinaryData)
            {
                Init(addressOffset, stream, dataManipulation.DataFormatIdentifier, dataManipulation[addressOffset],
                    memoryIdentifier, signature, saveSignature, moduleType);
            }
            else if (recordType == RecordType.IntelHex || recordType == RecordType.SRecord)
            {
                Init(recordType, stream, dataManipulation, memoryIdentifier, signature, saveSignature, addressOffset, moduleType);
            }
            else if (recordType == RecordType.BinaryArchive)
            {
                // For archives the extra settings are set after loading, since the archive path
                // bypasses the Init overloads that set them.
                LoadBinaryArchive(addressOffset, stream, (Architecture.Commands.SoftwareDownload.BinaryContent)dataManipulation);
                MemoryIdentifier = memoryIdentifier;
                Signature = signature;
                SaveSignature = saveSignature;
                ModuleType = moduleType;
            }
            else
            {
                throw new ArgumentException($"Invalid recordType: {recordType}.");
            }
        }

        /// <summary>
        /// The data format identifier packs compression in the high nibble and encryption in the
        /// low nibble, e.g. compression 1 and encryption 2 give 0x12. Compression values above 15
        /// lose their high bits in the shift and cast, and an encryption value above 15 bleeds into
        /// the compression nibble.
        /// </summary>
        private static byte ToIdentifier(byte compressionMethod, byte encryptionMethod)
        {
            return (byte)((compressionMethod << 4) | (encryptionMethod));
        }

        private static byte CompressionMethodFromIdentifier(byte identifier)
        {
            return (byte)((identifier >> 4) & 0x0F);
        }

        private static byte EncryptionMethodFromIdentifier(byte identifier)
        {
            return (byte)(identifier & 0x0F);
        }

        private void Init()
        {
            IsLoaded = false;
        }

        private void Init(IDataStreamSource dataStreamSource)
        {
            IsLoaded = false;
            this.dataStreamSource = dataStreamSource;
        }

        private void Init(IHexData hexData, uint addressOffset)
        {
            Init(hexData, addressOffset, (byte)0x00, 0L);
        }

        /// <summary>
        /// Identifier 0 means plain data, which may have gaps; any non-zero identifier requires a
        /// single block.
        /// </summary>
        private static void EnsureNotCompressedWithHoles(byte dataFormatIdentifier, int numberOfBlocks)
        {
            if (dataFormatIdentifier != 0 && numberOfBlocks > 1)
            {
                var message = string.Format("HEX data contains {0} blocks of data. {1}.", numberOfBlocks, "Compressed and/or encrypted software must consist of only one block of data");
                throw log.Error(new InvalidSoftwareException(message, CompressionMethodFromIdentifier(dataFormatIdentifier), EncryptionMethodFromIdentifier(dataFormatIdentifier), (uint)numberOfBlocks));
            }
        }

        /// <summary>
        /// Builds one stream per contiguous hex block, keyed by block address plus offset. For
        /// plain data (identifier 0) the uncompressed size is the stream's own length; otherwise
        /// the caller's uncompressedSize is used. That is only meaningful because the check above
        /// limits such data to one block.
        /// </summary>
        private void Init(IHexData hexData, uint addressOffset, byte dataFormatIdentifier, long uncompressedSize)
        {
            IsLoaded = true;
            streams = new SortedList<uint, ISoftwareStream>();

            var dataBlocks = new HexDataBlocks(hexData);

            // A single uncompressedSize cannot be split across several blocks, so compressed or
            // encrypted hex must form exactly one block; the check runs before any stream is
            // created.
            EnsureNotCompressedWithHoles(dataFormatIdentifier, dataBlocks.Blocks.Count);

            foreach (var dataBlock in dataBlocks.Blocks)
            {
                var stream = dataBlock.CreateDataStream();
                // SortedList.Add throws on a duplicate key, so two blocks mapping to the same
                // address after the offset fail here.
                streams.Add(dataBlock.Address + addressOffset,
                    new SoftwareStream(
                        dataFormatIdentifier,
                        stream,
                        dataFormatIdentifier == 0 ? GetStreamLength(stream) : uncompressedSize));
            }
        }

        private void Init(IHexData hexData, uint addressOffset,
            byte dataFormatIdentifier, long uncompressedSize, 
            byte memoryIdentifier, byte[] signature, byte saveSignature, 
            ModuleType moduleType)
        {
            MemoryIdentifier = memoryIdentifier;
            Signature = signature;
            SaveSignature = saveSignature;
            ModuleType = moduleType;

            Init(hexData, addressOffset, dataFormatIdentifier, uncompressedSize);
        }

        private void Init(IHexData hexData, uint addressOffset,
                                Architecture.Commands.SoftwareDownload.DataManipulation dataManipulation, 
                                byte memoryIdentifier, byte[] signature, 
                                byte saveSignature, ModuleType moduleType)
        {
            MemoryIdentifier = memoryIdentifier;
            Signature = signature;
            SaveSignature = saveSignature;
            ModuleType = moduleType;

            Init(hexData, addressOffset, dataManipulation);
        }

        private void Init(RecordType recordType, 
                            Stream stream, 
                            Architecture.Commands.SoftwareDownload.DataManipulation dataManipulation, 
                            byte memoryIdentifier,
                            byte[] signature, 
                            byte saveSignature, 
                            uint addressOffset, 
                            ModuleType moduleType)
        {
            Check.Require(log, recordType == RecordType.IntelHex || recordType == RecordType.SRecord, "recordType", "Value {0} is not IntelHex or S-record.", recordType);

            IHexData hexData;
            if (recordType == RecordType.IntelHex)
            {
                hexData = new IntelHex(stream, dataManipulation.TotalOriginalSize);
                Init(hexData, addressOffset, dataManipulation, memoryIdentifier, signature, saveSignature, moduleType);
            }
            else if (recordType == RecordType.SRecord)
            {
                hexData = new SRecord(stream, dataManipulation.TotalOriginalSize);
                Init(hexData, addressOffset, dataManipulation, memoryIdentifier, signature, saveSignature, moduleType);
            }
        }

        private void Init(uint startAddress, Stream stream)
        {
            Init(startAddress, stream, 0x00, GetStreamLength(stream));
        }

        private void Init(uint startAddress, Stream stream, byte dataFormatIdentifier, long uncompressedSize)
        {
            Init(startAddress, new SoftwareStream(dataFormatIdentifier, stream, uncompressedSize));
        }

        private void Init(uint startAddress, ISoftwareStream stream)
        {
            IsLoaded = true;
            streams = new SortedList<uint, ISoftwareStream>
                { { startAddress, stream } };
        }

        private void Init(uint startAddress, 
                            Stream stream, 
                            byte dataFormatIdentifier, long uncompressedSize, 
                            byte memoryIdentifier, byte[] signature, byte saveSignature, 
                            ModuleType moduleType)
        {
            MemoryIdentifier = memoryIdentifier;
            Signature = signature;
            SaveSignature = saveSignature;
            ModuleType = moduleType;

            Init(startAddress, stream, dataFormatIdentifier, uncompressedSize);
        }

        private static void ReadToStartElement(System.Xml.XmlReader reader, string tagName)
        {
            while (!(reader.IsStartElement() && reader.LocalName == tagName))
            {
                if (!reader.Read())
                {
                    var message = string.Format("Could not find XML tag \"{0}\".", tagName);
                    throw log.Error(new XmlMissingTagException(tagName, message));
                }
            }
        }

        /// <summary>
        /// Each attribute is optional and left unchanged when absent.
        /// </summary>
        private void GetSoftwareAttributes(System.Xml.XmlReader reader)
        {
            var attrib = reader.GetAttribute(MemoryIdTag);
            if (attrib != null)
            {
                MemoryIdentifier = byte.Parse(attrib, NumberStyles.HexNumber);
            }
            attrib = reader.GetAttribute(SignatureTag);
            if (attrib != null)
            {
                // The signature is read as two hex digits per byte; an odd trailing digit is
                // dropped.
                var signatureLength = attrib.Length / 2;
                Signature = new byte[signatureLength];

                for (int i = 0; i < signatureLength; i++)
                {
                    var tmp = attrib.Substring(2 * i, 2);
                    Signature[i] = byte.Parse(tmp, NumberStyles.HexNumber);
                }
            }
            attrib = reader.GetAttribute(SignatureSaveTag);
            if (attrib != null)
            {
                byte saveSignature;
                // An unparsable value leaves saveSignature at 0 instead of throwing.
                byte.TryParse(attrib, NumberStyles.HexNumber, null, out saveSignature);
                SaveSignature = saveSignature;
            }
            attrib = reader.GetAttribute(ModuleTypeTag);
            if (attrib != null)
            {
                // Names that are not listed leave ModuleType unchanged.
                switch (attrib)
                {
                    case "MainHW":
                        ModuleType = ModuleType.MainHW;
                        break;
                    case "SubHW":
                        ModuleType = ModuleType.SubHW;
                        break;
                    case "PBL":
                        ModuleType = ModuleType.PBL;
                        break;
                    case "SBL":
                        ModuleType = ModuleType.SBL;
                        break;
                    case "MSW":
                        ModuleType = ModuleType.MSW;
                        break;
                    case "CSW":
                        ModuleType = ModuleType.CSW;
                        break;
                    case "Data":
                        ModuleType = ModuleType.Data;
                        break;
                    case "DataPatch":
                        ModuleType = ModuleType.DataPatch;
                        break;
                }
            }
        }

        /// <summary>
        /// Any load requires streams to be null, so a loaded instance must be disposed or cleared
        /// before it is reused; the name describes that precondition, not an action.
        /// </summary>
        private void MakeSureDisposed()
        {
            if (streams != null)
            {
                throw log.Fatal(new InvalidOperationException("Disposing is required before object reinitialization."));
            }
        }

        /// <summary>
        /// Reads the software from XML, using the parser that matches the schema version.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <exception cref="XmlSchemaNotExistingException">If the schema is not implemented then its not possible for the parsing to go on. </exception>
        void IApciPlusXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            // Version 1.0 has its own parser and 1.1 through 1.9 share one; any other version
            // stops before reading.
            IParseSoftwareXml parser = null;
            switch (schemaVersion)
            {
                case "1.0":
                    parser = new ParseSoftwareXml_1_0(this);
                    break;
                case "1.1":
                case "1.2":
                case "1.3":
                case "1.4":
                case "1.5":
                case "1.6":
                case "1.7":
                case "1.8":
                case "1.9":
                    parser = new ParseSoftwareXml_1_1(this);
                    break;
                default:
                    throw log.Error(new XmlSchemaNotExistingException(schemaVersion, $"Schema version {schemaVersion} is not implemented"));
            }

            LoadData(reader, parser);
        }

        /// <summary>
        /// Reads the Software element's attributes, then walks only its direct content: the loop
        /// ends at its end tag or on leaving its depth. Unknown child elements are skipped.
        /// </summary>
        private void LoadData(System.Xml.XmlReader reader, IParseSoftwareXml parser)
        {
            MakeSureDisposed();
            ReadToStartElement(reader, XmlElement);

            GetSoftwareAttributes(reader);

            int returnDepth = reader.Depth;

            reader.Read();
            while (reader.Depth > returnDepth)
            {
                if (reader.IsStartElement())
                {
                    if (reader.LocalName == BinaryDataTag)
                    {
                        parser.ReadBinaryData(reader);
                    }
                    else if (reader.LocalName == BinaryDataStreamTag)
                    {
                        parser.ReadBinaryDataStream(reader);
                    }
                    else if (reader.LocalName == BinaryArchiveTag)
                    {
                        parser.ReadBinaryArchive(reader);
                    }
                    else if (reader.LocalName == BinaryArchiveStreamTag)
                    {
                        parser.ReadBinaryArchiveStream(reader);
                    }
                    else if (reader.LocalName == IntelhexDataTag)
                    {
                        parser.ReadHexData(reader, (s, d) => new IntelHex(s, d));
                    }
                    else if (reader.LocalName == SRecordDataTag)
                    {
                        parser.ReadHexData(reader, (s, d) => new SRecord(s, d));
                    }
                    else if (reader.LocalName == IntelhexDataStreamTag)
                    {
                        parser.ReadHexDataStream(reader, (s, d) => new IntelHex(s, d));
                    }
                    else if (reader.LocalName == SRecordDataStreamTag)
                    {
                        parser.ReadHexDataStream(reader, (s, d) => new SRecord(s, d));
                    }
                    else if (reader.LocalName == MaximumFlashEraseTimeTag)
                    {
                        // A missing Offset defaults to uint.MaxValue and a missing Gradient to 0.
                        ComponentProgrammingTimeouts.MaximumFlashEraseMs.Offset =
                            ProgrammingPackage.TryReadDouble(reader, "Offset", uint.MaxValue);
                        ComponentProgrammingTimeouts.MaximumFlashEraseMs.Gradient =
                            ProgrammingPackage.TryReadDouble(reader, "Gradient", 0);
                    }
                    else if (reader.LocalName == MaximumSignatureCalculationTimeTag)
                    {
                        ComponentProgrammingTimeouts.MaximumSignatureCalculationMs.Offset =
                            ProgrammingPackage.TryReadDouble(reader, "Offset", uint.MaxValue);
                        ComponentProgrammingTimeouts.MaximumSignatureCalculationMs.Gradient =
                            ProgrammingPackage.TryReadDouble(reader, "Gradient", 0);
                    }

                }
                reader.Read();
            }
        }

        /// <summary>
        /// Only one hex or S-record entry is allowed per software, because hex loading replaces all
        /// streams; a second one throws.
        /// </summary>
        internal void LoadData(string address, CreateHexDataDelegate createHexData, Stream stream, byte? dataFormatIdentifier, long? uncompressedSize)
        {
            if (streams == null)
            {
                var offset = GetOffset(address);
                var intelHex = createHexData(stream, uncompressedSize ?? 0);
                if (dataFormatIdentifier == null)
                {
                    Load(intelHex, offset);
                }
                else
                {
                    Load(intelHex, offset, dataFormatIdentifier.Value, uncompressedSize ?? 0);
                }
            }
            else
            {
                throw log.Fatal(new ApciPlusXmlMultipleIntelHexOrSRecordEntriesException());
            }
        }

        /// <summary>
        /// Binary entries can repeat: the first creates the list and later ones are added as
        /// further blocks. With an identifier but no length, the stream's own length is used.
        /// </summary>
        internal void LoadData(byte? dataFormatIdentifier, uint startAddress, Stream stream, long? uncompressedLength)
        {
            if (streams == null)
            {
                if (dataFormatIdentifier != null)
                {
                    Load(startAddress, stream, dataFormatIdentifier.Value, uncompressedLength ?? GetStreamLength(stream));
                }
                else
                {
                    Load(startAddress, stream);
                }
            }
            else
            {
                if (dataFormatIdentifier != null)
                {
                    Add(startAddress, stream, dataFormatIdentifier.Value, uncompressedLength ?? GetStreamLength(stream));
                }
                else
                {
                    AddBinaryBlock(startAddress, stream);
                }
            }
        }

        /// <summary>
        /// A null address means offset 0. Otherwise the string is parsed as hex without a 0x
        /// prefix.
        /// </summary>
        private uint GetOffset(string addressOffset)
        {
            var offset = 0U;
            if (addressOffset != null)
            {
                offset = uint.Parse(addressOffset, NumberStyles.HexNumber);
            }
            return offset;
        }

        [Obsolete("Not supported, implemented due to interface")]
        void IApciPlusXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            throw new NotSupportedException("Not supported, implemented due to interface");
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            IsLoaded = false;
            streams = null;
            current = 0;
            MemoryIdentifier = 0x00;
            Signature = null;
            SaveSignature = 0x00;

            disposables.Clear();
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software"/> class, where certain parts of
        /// the HEX data is compressed and/or encrypted.
        /// </summary>
        /// <param name="hexData">The hex data.</param>
        /// <param name="addressOffset">The address offset (usually zero).</param>
        public void Load(IHexData hexData, uint addressOffset)
        {
            MakeSureDisposed();
            Init(hexData, addressOffset);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software"/> class, where certain parts of
        /// the HEX data is compressed and/or encrypted.
        /// </summary>
        /// <param name="hexData">The hex data.</param>
        /// <param name="addressOffset">The address offset (usually zero).</param>
        /// <param name="compressionMethod">The compression method.</param>
        /// <param name="encryptionMethod">The encryption method.</param>
        /// <param name="uncompressedSize">Size of the uncompressed.</param>
        public void Load(IHexData hexData,
                                uint addressOffset,
                                byte compressionMethod,
                                byte encryptionMethod,
                                long uncompressedSize)
        {
            Load(hexData, addressOffset, ToIdentifier(compressionMethod, encryptionMethod), uncompressedSize);
        }

        internal void Load(IHexData hexData, uint addressOffset,
                                byte dataFormatIdentifier, long uncompressedSize)
        {
            MakeSureDisposed();
            Init(hexData, addressOffset, dataFormatIdentifier, uncompressedSize);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software"/> class, where certain parts of
        /// the HEX data is compressed and/or encrypted.
        /// </summary>
        /// <param name="hexData">The hex data.</param>
        /// <param name="addressOffset">The address offset (usually zero).</param>
        /// <param name="compressionMethod">The compression method.</param>
        /// <param name="encryptionMethod">The encryption method.</param>
        /// <param name="uncompressedSize">Size of the uncompressed.</param>
        /// <param name="memoryIdentifier">The memory identifier.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="saveSignature">A flag indicating whether or not to save the signature.</param>
        /// <param name="moduleType">The module type.</param>
        public void Load(IHexData hexData,
                                uint addressOffset,
                                byte compressionMethod,
                                byte encryptionMethod,
                                long uncompressedSize,
                                byte memoryIdentifier,
                                byte[] signature,
                                byte saveSignature,
                                ModuleType moduleType)
        {
            Load(hexData, addressOffset, ToIdentifier(compressionMethod, encryptionMethod), uncompressedSize, memoryIdentifier, signature, saveSignature, moduleType);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software" /> class, using a dictionary to denote what part of the hexData is what kind
        /// </summary>
        /// <param name="hexData">The hex data.</param>
        /// <param name="addressOffset">The address offset (usually zero).</param>
        /// <param name="dataManipulation">The data manipulation.</param>
        /// <param name="memoryIdentifier">The memory identifier.</param>
        /// <param name="signature"> The signature. </param>
        /// <param name="saveSignature">A flag indicating whether or not to save the signature.</param>
        /// <param name="moduleType">The module type.</param>
        public void Load(IHexData hexData,
                                uint addressOffset,
                                Architecture.Commands.SoftwareDownload.DataManipulation dataManipulation,
                                byte memoryIdentifier,
                                byte[] signature,
                                byte saveSignature,
                                ModuleType moduleType)
        {
            MakeSureDisposed();
            Init(hexData, addressOffset, dataManipulation, memoryIdentifier, signature, saveSignature, moduleType);
        }

        internal void Load(IHexData hexData, uint addressOffset, 
                                byte dataFormatIdentifier, long uncompressedSize, 
                                byte memoryIdentifier, byte[] signature, byte saveSignature, 
                                ModuleType moduleType)
        {
            MakeSureDisposed();
            Init(hexData, addressOffset, dataFormatIdentifier, uncompressedSize, memoryIdentifier, signature, saveSignature, moduleType);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software" /> class.
        /// </summary>
        /// <param name="recordType">The HEX record type.</param>
        /// <param name="hexStream"> Readable HEX format <see cref="Stream"/> .</param>
        /// <param name="addressOffset">The address offset (usually zero).</param>
        /// <param name="dataManipulation">The data manipulation.</param>
        /// <param name="memoryIdentifier">The memory identifier.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="saveSignature">A flag indicating whether or not to save the signature.</param>
        /// <param name="moduleType">The module type.</param>
        public void Load(RecordType recordType,
                                Stream hexStream,
                                uint addressOffset,
                                Architecture.Commands.SoftwareDownload.DataManipulation dataManipulation,
                                byte memoryIdentifier,
                                byte[] signature,
                                byte saveSignature, 
                                ModuleType moduleType)
        {
            MakeSureDisposed();
            Init(recordType, hexStream, dataManipulation, memoryIdentifier, signature, saveSignature, addressOffset, moduleType);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software"/> class starting from the given address.
        /// </summary>
        /// <param name="startAddress">The start address of the received data.</param>
        /// <param name="stream">The stream of data, starting from StartAddress.</param>
        public void Load(uint startAddress,
                            Stream stream)
        {
            MakeSureDisposed();
            Init(startAddress, stream);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software" /> class starting from the given address.
        /// </summary>
        /// <param name="startAddress">The start address of the received data.</param>
        /// <param name="stream">The stream of data, starting at address 0x00000000.</param>
        /// <param name="compressionMethod">The compression method.</param>
        /// <param name="encryptionMethod">The encryption method.</param>
        /// <param name="uncompressedSize">Size of the uncompressed negotiated data.</param>
        public void Load(
            uint startAddress,
            Stream stream,
            byte compressionMethod,
            byte encryptionMethod,
            long uncompressedSize)
        {
            Load(startAddress, stream, ToIdentifier(compressionMethod, encryptionMethod), uncompressedSize);
        }

        internal void Load(uint startAddress, Stream stream, 
                                byte dataFormatIdentifier, long uncompressedSize)
        {
            Load(startAddress, new SoftwareStream(dataFormatIdentifier, stream, uncompressedSize));

        }
        internal void Load(uint startAddress, ISoftwareStream stream)
        {
            MakeSureDisposed();
            Init(startAddress, stream);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="Software" /> class starting from the given address.
        /// </summary>
        /// <param name="startAddress">The start address of the received data.</param>
        /// <param name="stream">The stream of data, starting at the StartAddress.</param>
        /// <param name="compressionMethod">The compression method.</param>
        /// <param name="encryptionMethod">The encryption method.</param>
        /// <param name="uncompressedSize">Size of the uncompressed negotiated data.</param>
        /// <param name="memoryIdentifier">The memory identifier.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="saveSignature">A flag indicating whether or not to save the signature.</param>
        /// <param name="moduleType">The module type.</param>
        public void Load(
            uint startAddress,
            Stream stream,
            byte compressionMethod,
            byte encryptionMethod,
            long uncompressedSize,
            byte memoryIdentifier,
            byte[] signature,
            byte saveSignature,
            ModuleType moduleType)
        {
            Load(startAddress, stream, ToIdentifier(compressionMethod, encryptionMethod), uncompressedSize, memoryIdentifier, signature, saveSignature, moduleType);
        }

        internal void Load(uint startAddress,
                                Stream stream, 
                                byte dataFormatIdentifier, long uncompressedSize, 
                                byte memoryIdentifier, byte[] signature, byte saveSignature,
                                ModuleType moduleType)
        {
            MakeSureDisposed();
            Init(startAddress, stream, dataFormatIdentifier, uncompressedSize, memoryIdentifier, signature, saveSignature, moduleType);
        }

        internal void LoadData(string address, CreateHexDataDelegate createHexData, 
            Stream stream, Architecture.Commands.SoftwareDownload.DataManipulation dataManipulation)
        {
            if (streams == null)
            {
                var offset = GetOffset(address);
                var intelHex = createHexData(stream, dataManipulation?.TotalOriginalSize ?? 0);
                if (dataManipulation != null)
                {
                    Load(intelHex, offset, dataManipulation);
                }
                else
                {
                    Load(intelHex, offset);
                }
            }
            else
            {
                throw log.Fatal(new ApciPlusXmlMultipleIntelHexOrSRecordEntriesException());
            }
        }

        private void Load(
                            IHexData hexData,
                            uint addressOffset, 
                            Architecture.Commands.SoftwareDownload.DataManipulation dataManipulation)
        {
            MakeSureDisposed();
            Init(hexData, addressOffset, dataManipulation);
        }

        /// <summary>
        /// Each block must have an entry in the manipulation map when the data is compressed or
        /// encrypted; its mapped value becomes the block's uncompressed size. Plain blocks use
        /// their stream length instead.
        /// </summary>
        private void Init(IHexData hexData, 
                            uint addressOffset, 
                            Architecture.Commands.SoftwareDownload.DataManipulation dataManipulation)
        {
            IsLoaded = true;
            streams = new SortedList<uint, ISoftwareStream>();

            var dataBlocks = new HexDataBlocks(hexData);
            // Working copy of the map; each block found removes its address, so anything left
            // names a range with no data behind it.
            var dataRanges = new Dictionary<uint, long>(dataManipulation.ToDictionary(kvp => kvp.Key, kvp => kvp.Value));

            foreach (var dataBlock in dataBlocks.Blocks)
            {
                if (dataManipulation.DataFormatIdentifier != 0 && !dataManipulation.ContainsAddress(dataBlock.Address))
                {
                    throw log.Error(new DataBlockOriginalSizeNotFoundException(dataBlock.Address));
                }

                dataRanges.Remove(dataBlock.Address);

                var stream = dataBlock.CreateDataStream();
                streams.Add(dataBlock.Address + addressOffset, 
                    new SoftwareStream(
                        dataManipulation.DataFormatIdentifier,
                        stream, 
                        dataManipulation.DataFormatIdentifier == 0 ? GetStreamLength(stream): dataManipulation[dataBlock.Address]));
            }

            // Only the first leftover range is reported, even when several have no matching block.
            if (dataRanges.Count > 0)
            {
                throw log.Error(new DataBlockNotFoundInDataException(dataRanges.First().Key, dataRanges.First().Value));
            }
        }

        /// <summary>
        /// Adds an additional data block to the current software instance.
        /// </summary>
        /// <param name="startAddress">The start address.</param>
        /// <param name="stream">The stream with data to be loaded.</param>
        /// <remarks>The software instance must be initialized and loaded with data before calling this function.</remarks>
        public void AddBinaryBlock(uint startAddress, Stream stream)
        {
            // Adds a plain block whose size is its stream length. Adding at an address already in
            // use throws.
            CheckInitialization("AddBinaryBlock");

            streams.Add(startAddress, new SoftwareStream(0x0, stream, GetStreamLength(stream)));
        }

        /// <summary>
        /// Adds an additional data block to the current software instance.
        /// </summary>
        /// <param name="startAddress">The start address.</param>
        /// <param name="stream">The stream with data to be loaded.</param>
        /// <param name="compressionMethod">The compression method.</param>
        /// <param name="encryptionMethod">The encryption method.</param>
        /// <param name="uncompressedSize">Size of the uncompressed.</param>
        /// <remarks>The software instance must be initialized and loaded with data before calling this function.</remarks>
        public void AddBinaryBlock(uint startAddress, Stream stream, byte compressionMethod, byte encryptionMethod, long uncompressedSize)
        {
            CheckInitialization("AddBinaryBlock");

            streams.Add(startAddress, new SoftwareStream(ToIdentifier(compressionMethod, encryptionMethod), stream, uncompressedSize));
        }

        internal void Add(uint startAddress, Stream stream, byte dataFormatIdentifier, long uncompressedSize)
        {
            Add(startAddress, new SoftwareStream(dataFormatIdentifier, stream, uncompressedSize));
        }

        private void Add(uint startAddress, ISoftwareStream stream)
        {
            CheckInitialization("AddBinaryBlock");
            streams.Add(startAddress, stream);
        }

        /// <summary>
        /// The component programming time parameters
        /// </summary>
        public Architecture.Commands.SoftwareDownload.ComponentProgrammingTimeouts ComponentProgrammingTimeouts { get; internal set; }

        public byte MemoryIdentifier { get; set; }

        public byte[] Signature { get; set; }

        public byte SaveSignature { get; set; }

        public ModuleType ModuleType { get; set; }

        /// <summary>
        /// Read the next number of bytes, maximum.
        /// </summary>
        /// <param name="maxNoOfBytes">maximum number of bytes to read</param>
        /// <returns>Bytes read or an empty array if no bytes were read.</returns>
        /// <exception cref="ArgumentException"/>
        public byte[] Read(int maxNoOfBytes)
        {
            CheckInitialization("Read");
            if (IsLoaded)
            {
                var stream = FirstNonEmpty();
                if (stream != null && !ReferenceEquals(stream.Stream, null))
                {
                    byte[] data = new byte[maxNoOfBytes];
                    int byteCount = stream.Stream.Read(data, 0, maxNoOfBytes);
                    if (byteCount == 0)
                    {
                        return Array.Empty<byte>();
                    }

                    (stream as IVerifiable)?.Verify();

                    if (byteCount < maxNoOfBytes)
                    {
                        byte[] oldData = data;
                        data = new byte[byteCount];
                        Array.Copy(oldData, data, byteCount);
                    }
                    return data;
                }
            }
            return Array.Empty<byte>();
        }

        /// <summary>
        /// Advances the cursor past blocks whose uncompressed size is 0, so empty blocks are never
        /// handed out. The cursor stays on the block returned, and null means every remaining block
        /// is empty.
        /// </summary>
        private ISoftwareStream FirstNonEmpty()
        {
            while (streams.Count > current)
            {
                if (streams.Values[current].UncompressedSize > 0)
                {
                    return streams.Values[current];
                }
                ++current;
            }
            return null;
        }

        /// <summary>
        /// Move to the next block of data (if multi-block).
        /// </summary>
        /// <returns></returns>
        /// <exception cref="ArgumentException"/>
        public bool MoveNext()
        {
            CheckInitialization("MoveNext");
            current++;

            return FirstNonEmpty() != null;
        }

        /// <summary>
        /// Move to the first block of the data.
        /// </summary>
        /// <exception cref="ArgumentException"/>
        public void MoveFirst()
        {
            CheckInitialization("MoveFirst");
            current = 0;
        }

        public long TotalSize
        {
            get
            {
                CheckInitialization("TotalSize");
                long total = 0;
                if (IsLoaded)
                {
                    foreach (var swStream in streams.Values)
                    {
                        total += swStream.Length;
                    }
                }
                return total;
            }
        }

        public long TotalUncompressedSize
        {
            get
            {
                CheckInitialization("TotalUncompressedSize");
                long total = 0;
                if (IsLoaded)
                {
                    foreach (var swStream in streams.Values)
                    {
                        total += swStream.UncompressedSize;
                    }
                }
                return total;
            }
        }

        /// <summary>
        /// Once the cursor runs past the last block, this reports 0 (plain), as do Size,
        /// UncompressedSize and StartAddress with their zero values.
        /// </summary>
        internal byte DataFormatIdentifier
        {
            get
            {
                CheckInitialization("DataFormatIdentifier");

                return streams.Values.Count <= current ? (byte)0x00 : streams.Values[current].DataFormatIdentifier;
            }
        }

        public byte CompressionMethod
        {
            get
            {
                return CompressionMethodFromIdentifier(DataFormatIdentifier);
            }
        }

        public byte EncryptionMethod
        {
            get
            {
                return EncryptionMethodFromIdentifier(DataFormatIdentifier);
            }
        }

        public long Size
        {
            get
            {
                CheckInitialization("Size");
                return streams.Values.Count <= current ? 0L : streams.Values[current].Length;
            }
        }

        public long UncompressedSize
        {
            get
            {
                CheckInitialization("UncompressedSize");
                return streams.Values.Count <= current ? 0L : streams.Values[current].UncompressedSize;
            }
        }

        public uint StartAddress
        {
            get
            {
                CheckInitialization("StartAddress");
                return streams.Keys.Count <= current ? 0U : streams.Keys[current];
            }
        }

        /// <summary>
        /// Throws when the list exists but holds no blocks.
        /// </summary>
        public uint LowAddress
        {
            get
            {
                CheckInitialization("LowAddress");
                return streams.Keys[0];
            }
        }

        /// <summary>
        /// Last byte of the highest block, based on its uncompressed size: start 0x1000 with size
        /// 0x100 gives 0x10FF. An empty list makes the index -1 and throws.
        /// </summary>
        public uint HighAddress
        {
            get
            {
                CheckInitialization("HighAddress");
                int lastIndex = streams.Count;
                return (uint)(streams.Keys[lastIndex - 1] + streams.Values[lastIndex - 1].UncompressedSize - 1);
            }
        }

        /// <summary>
        /// Streams, the source and registered disposables are disposed before Clear, which resets
        /// the state so the instance can be loaded again.
        /// </summary>
        public void Dispose()
        {
            if (streams != null)
            {
                foreach (var stream in streams.Values)
                {
                    stream.Dispose();
                }
                streams = null;
            }
            if (dataStreamSource != null)
            {
                dataStreamSource.Dispose();
                dataStreamSource = null;
            }

            // Dispose all items in the disposable list
            disposables.ForEach(d => d.Dispose());
            Clear();
        }

        private void CheckInitialization(string member)
        {
            if (streams == null)
            {
                throw log.Fatal(new InvalidOperationException(string.Format("{0} cannot be accessed when Software not initialized.", member)));
            }
        }

        /// <summary>
        /// A null stream counts as length 0, which makes its block count as empty and be skipped on
        /// read.
        /// </summary>
        private static long GetStreamLength(Stream stream)
        {
            return stream == null ? 0 : stream.Length;
        }

        /// <summary>
        /// The address getters throw when nothing is loaded, so this needs at least one block.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("{CompressionMethod: " + CompressionMethod);
            sb.Append(", EncryptionMethod: " + EncryptionMethod);
            sb.Append(", MemoryIdentifier: " + MemoryIdentifier);
            sb.Append(", ModuleType: " + ModuleType);
            sb.Append(", SaveSignature: " + SaveSignature);
            sb.Append(", Signature: " + (Signature is null 
                ? "none" 
                : BitConverter.ToString(Signature)));
            sb.Append(", LowAddress: 0x" + LowAddress.ToString("X"));
            sb.Append(", HighAddress: 0x" + HighAddress.ToString("X"));
            sb.Append(", TotalSize: " + TotalSize);
            sb.Append(", TotalUncompressedSize: " + TotalUncompressedSize);
            sb.Append(", Number of blocks: " + streams.Count);
            sb.Append('}');
            return sb.ToString();
        }

        /// <summary>
        /// Add a disposable object that will be disposed on destruction for the Software.
        /// </summary>
        /// <param name="disposable">The disposable.</param>
        public void AddDisposable(IDisposable disposable)
        {
            disposables.Add(disposable);
        }

        /// <summary>
        /// Stream lookup needs a source set by the lazy constructor; without one this throws.
        /// Seekable streams use the random-access archive loader, others the forward-only loader.
        /// </summary>
        internal void LoadBinaryArchive(uint offsetAddress, string streamId, Architecture.Commands.SoftwareDownload.BinaryContent binaryContent)
        {
            if (dataStreamSource is null)
            {
                throw log.Error(new DataStreamSourceMissingException());
            }

            var stream = dataStreamSource.GetStream(streamId);
            if (ReferenceEquals(stream, null))
            {
                throw log.Error(new DataStreamNotFoundException(streamId));
            }

            if (stream.CanSeek)
            {
                // Deal with seekable streams directly
                LoadBinaryArchive(offsetAddress, stream, binaryContent);
            }
            else
            {
                // Use the forward-only archive loader
                LoadBinaryArchiveForwardOnly(offsetAddress, stream, binaryContent, streamId);
            }
        }

        /// <summary>
        /// The forward-only manager gets a factory that asks the source for the same stream id
        /// again, so it can obtain a fresh stream rather than relying on the one already read. The
        /// manager is added to disposables so it lives as long as this instance.
        /// </summary>
        private void LoadBinaryArchiveForwardOnly(uint offsetAddress, Stream zipStream,
            Architecture.Commands.SoftwareDownload.BinaryContent binaryContent, string streamId)
        {
            Func<Stream> getStreamFunc = () => this.dataStreamSource.GetStream(streamId);
            var archiveManager = new ArchiveManagerForwardOnly(zipStream, getStreamFunc);
            AddDisposable(archiveManager);

            var blocks = binaryContent.Blocks;
            var dataFormatIdentifier = ToIdentifier(binaryContent.CompressionMethod, binaryContent.EncryptionMethod);

            log.Debug("Starting readout of forward-only binary archive entries.");

            // Both key lists are sorted so the comparison ignores order, and entry names are
            // upper-cased so the match is case-insensitive on the archive side only; block keys
            // are compared as stored, so they must already be upper case or no archive can match.
            var binaryContentBlockKeys = blocks.Keys.OrderBy(x => x);
            var IEntryList = archiveManager.GetEntries();
            var entryRecords = IEntryList.Select(z => z.Key.ToUpper()).OrderBy(x => x).ToList();

            // Every archive entry must have a block and every block an entry. A missing or extra
            // entry fails here, before any stream is loaded.
            if (!binaryContentBlockKeys.SequenceEqual(entryRecords))
            {
                throw log.Error(new BinaryArchiveMissmatchExeption(
                    $"The entries [{string.Join(", ", entryRecords)}] "
                    + $"in the Binary Archive does not match the BinaryContent [{string.Join(", ", binaryContentBlockKeys)}]"
                    + $" of the Software Package."));
            }

            log.Debug($"Forward-only binary archive contains {IEntryList.Count} entries.");

            foreach (var entry in IEntryList)
            {
                var entryKey = entry.Key.ToUpper();
                if (blocks.TryGetValue(entryKey, out var record))
                {
                    var memoryAddress = offsetAddress + record.StartAddress;
                    var archiveStream = CreateArchiveStream(dataFormatIdentifier, entry, archiveManager, record.OriginalSize);

                    // It might be called for multiple blocs
                    if (this.streams == null)
                    {
                        this.Load(memoryAddress, archiveStream);
                    }
                    else
                    {
                        this.Add(memoryAddress, archiveStream);
                    }
                }
            }
        }

        private static ISoftwareStream CreateArchiveStream(byte dataFormatIdentifier, IEntry entry, ArchiveManagerForwardOnly archiveManager, long originalSize)
        {
            return new ArchiveSoftwareForwardOnlyStream(dataFormatIdentifier, entry, archiveManager, originalSize);
        }

        /// <summary>
        /// Public entry for a seekable archive stream. Same matching rule as the forward-only path:
        /// the sorted, upper-cased entry names must equal the sorted block keys exactly.
        /// </summary>
        public void LoadBinaryArchive(uint offsetAddress, Stream zipStream, Architecture.Commands.SoftwareDownload.BinaryContent binaryContent)
        {
            var archiveManager = new ArchiveManager(zipStream);
            AddDisposable(archiveManager);

            var blocks = binaryContent.Blocks;

            var dataFormatIdentifier = ToIdentifier(binaryContent.CompressionMethod, binaryContent.EncryptionMethod);

            var binaryContentBlockKeys = blocks.Keys.OrderBy(x => x);
            var entryRecords = archiveManager.Zip.Entries.Select(z => z.Key.ToUpper()).OrderBy(x => x).ToList();
            if (!binaryContentBlockKeys.SequenceEqual(entryRecords))
            {
                throw log.Error(new BinaryArchiveMissmatchExeption(
                    $"The entries [{string.Join(", ", entryRecords)}] "
                    + $"in the Binary Archive does not match the BinaryContent [{string.Join(", ", binaryContentBlockKeys)}]"
                    + $" of the Software Package."));
            }

            foreach (var entry in archiveManager.Zip.Entries)
            {
                var entryKey = entry.Key.ToUpper();
                if (blocks.TryGetValue(entryKey, out var record))
                {
                    var memoryAddress = offsetAddress + record.StartAddress;
                    var archiveStream = CreateArchiveStream(dataFormatIdentifier, entry, archiveManager, record.OriginalSize);

                    // It might be called for multiple blocs
                    if (this.streams == null)
                    {
                        this.Load(memoryAddress, archiveStream);
                    }
                    else
                    {
                        this.Add(memoryAddress, archiveStream);
                    }
                }
            }
        }

        private static ISoftwareStream CreateArchiveStream(byte dataFormatIdentifier, IArchiveEntry entry, ArchiveManager archiveManager, long originalSize)
        {
            return new ArchiveSoftwareStream(dataFormatIdentifier, entry, archiveManager, originalSize);

        }
    }
}
