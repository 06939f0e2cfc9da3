/*
 * Loads a software package from an XML file or string and exposes its software list, bootloader,
 * target node data and address range. Each factory reads the XML twice. A first, unvalidated pass
 * finds the SchemaVersion attribute on the ApciPlus element, and a second pass reads through a
 * reader validated against the embedded schema for that version. The inherited ReadXml drives the
 * parse and calls back into ReadAttributes, HandleElement and ReadDeprecatedSecurityDataAttribute
 * for the parts specific to this package type. Child Software and Bootloader objects share the
 * package's data stream source, schema version and file root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Schemas;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload
{
    /// <summary>
    /// Item containing security data and a collection of software and software requirements.
    /// </summary>
    public sealed class SoftwarePackage : ProgrammingPackage, ISoftwarePackage
    {
        #region Interface
        /// <summary>
        /// Gets the list of software this package contains.
        /// </summary>
        public IList<ISoftware> Softwares { get; set; } = new List<ISoftware>();

        /// <summary>
        /// Gets informations about the target node the package is intended for.
        /// </summary>
        public TargetNodeInfo TargetNodeInfo { get; set; }

        /// <summary>
        /// Gets or sets the bootloader data provided for bootloader handling during the data download.
        /// </summary>
        public IBootloader Bootloader { get; set; }

        /// <summary>
        /// Gets known hardware part number that the software package is compatible with.
        /// </summary>
        /// <remarks>
        /// Is used for pre-flight when programming to check compatibility and protect against programming with
        /// a software not intended for the current hardware.
        /// </remarks>
        public string HardwarePartNumber { get; set; }

        /// <summary>
        /// Frees all resources used by this instance.
        /// </summary>
        public override void Dispose()
        {
            // The base class disposes the secondary bootloader first. Null entries in Softwares
            // are skipped, and Bootloader is disposed last.
            base.Dispose();
            foreach (var software in Softwares)
            {
                if (software != null)
                    software.Dispose();
            }
            if (Bootloader != null)
            {
                Bootloader.Dispose();
            }
        }
        #endregion

        #region Public internal

        public static SoftwarePackage Create(string fileName, IDataStreamSource dataStreamSource)
        {
            string schemaVersion;
            // The first pass uses a plain reader only to find the version, because the schema to
            // validate against is not known until the version is read. The file is opened again
            // below because this reader has already consumed part of the stream.
            using (Stream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var testReader = XmlReader.Create(stream))
            {
                GetSchemaFileNameAndVersion(testReader, out schemaVersion);
            }
            using (Stream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var settings = GetSettings(schemaVersion);
                using (var reader = XmlReader.Create(stream, settings))
                {
                    // Child Software objects receive the folder that holds the package file as
                    // their FileRoot.
                    var pack = new SoftwarePackage(dataStreamSource, schemaVersion) { FileRoot = Path.GetDirectoryName(fileName) };
                    IApciPlusXmlSerializable iSerializable = pack;
                    // Only failures inside ReadXml are wrapped into an XmlParseException that
                    // names the file. Errors from opening the file or from the version pass, such
                    // as a missing ApciPlus tag, are not wrapped.
                    try
                    {
                        iSerializable.ReadXml(reader);
                    }
                    catch (Exception e)
                    {
                        throw log.Error(new XmlParseException(fileName, "Parse error = " + e.Message + ", found in file " + fileName, e));
                    }
                    return pack;
                }
            }
        }

        public static SoftwarePackage CreateFromXml(string xml, IDataStreamSource dataStreamSource, string packageRootDirectory)
        {
            // Unlike Create, this factory rejects a null data stream source before any parsing
            // starts.
            if (dataStreamSource == null)
            {
                throw log.Error(new DataStreamSourceMissingException());
            }
            string schemaVersion;
            using (var stringReader = new StringReader(xml))
            using (var testReader = XmlReader.Create(stringReader))
            {
                GetSchemaFileNameAndVersion(testReader, out schemaVersion);
            }
            using (var stringReader = new StringReader(xml))
            {
                var settings = GetSettings(schemaVersion);
                using (var reader = XmlReader.Create(stringReader, settings))
                {
                    var pack = new SoftwarePackage(dataStreamSource, schemaVersion);
                    // A null or empty root is replaced by "." so that child Software objects
                    // always get a non-empty FileRoot.
                    if (string.IsNullOrEmpty(packageRootDirectory))
                    {
                        pack.FileRoot = ".";
                    }
                    else
                    {
                        pack.FileRoot = packageRootDirectory;
                    }

                    IApciPlusXmlSerializable iSerializable = pack;
                    try
                    {
                        iSerializable.ReadXml(reader);
                    }
                    catch (Exception e)
                    {
                        throw log.Error(new XmlParseException("'xml string", xml, e));
                    }
                    return pack;
                }
            }
        }
        #endregion

        #region Private
        private const string XmlStart = "ApciPlus";
        private const string SoftwarePackageTag = "SoftwarePackage";
        private const string SchemaVersion = "SchemaVersion";
        private const string SoftwaresTag = "Softwares";
        private const string BootloaderTag = "Bootloader";

        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(SoftwarePackage)));

        internal override string GetPackageTag()
        {
            return SoftwarePackageTag;
        }

        /// <summary>
        /// Reads only the attributes of the first ApciPlus start element. The name match ignores
        /// case, and if several attributes match, the last one wins. Without the attribute the
        /// version stays "1.0"; without the element, ReadToStartElement throws
        /// XmlMissingTagException.
        /// </summary>
        private static void GetSchemaFileNameAndVersion(XmlReader testReader, out string schemaVersion)
        {
            schemaVersion = "1.0";
            ReadToStartElement(testReader, XmlStart);
            var foundAttribute = testReader.MoveToFirstAttribute();
            var i = 0;
            while (foundAttribute)
            {
                if (testReader.LocalName.Equals(SchemaVersion, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The counter i tracks the attribute index as MoveToNextAttribute steps
                    // forward, so GetAttribute(i) returns the value of the attribute the reader is
                    // currently on.
                    schemaVersion = testReader.GetAttribute(i);
                }
                foundAttribute = testReader.MoveToNextAttribute();
                i++;
            }
        }

        private static XmlReaderSettings GetSettings(string schema)
        {
            XmlSchemaSet sc = new XmlSchemaSet();
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;

            // A version with no matching case, for example "1.6" or "2.0", adds no schema to the
            // set, while ValidationType stays Schema.
            switch (schema)
            {
                case "1.0":
                    AddReader(sc,XsdSchemas.ApciPlus_1_0);
                    break;
                case "1.1":
                    AddReader(sc, XsdSchemas.ApciPlus_1_1);
                    break;
                case "1.2":
                    AddReader(sc, XsdSchemas.ApciPlus_1_2);
                    break;
                case "1.3":
                    AddReader(sc, XsdSchemas.ApciPlus_1_3);
                    break;
                case "1.4":
                    AddReader(sc, XsdSchemas.ApciPlus_1_4);
                    break;
                case "1.5":
                    AddReader(sc, XsdSchemas.ApciPlus_1_5);
                    break;
                case "1.7":
                    AddReader(sc, XsdSchemas.ApciPlus_1_7);
                    break;
                case "1.8":
                    AddReader(sc, XsdSchemas.ApciPlus_1_8);
                    break;
                case "1.9":
                    AddReader(sc, XsdSchemas.ApciPlus_1_9);
                    break;
            }
            settings.Schemas = sc;
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            return settings;
        }

        private static void AddReader(XmlSchemaSet schemaSet,string schemaResource)
        {
            // The embedded schema text is encoded as ASCII bytes so that XmlTextReader can read it
            // from memory. Passing null as the target namespace makes the set use the
            // targetNamespace declared in the schema itself.
            var schema = new System.Xml.XmlTextReader(new MemoryStream(Encoding.ASCII.GetBytes(schemaResource)));
            schemaSet.Add(null, schema);
        }

        /// <summary>
        /// Read the element tags for the specific package.
        /// </summary>
        /// <param name="reader">Reader backed by the XML specifying the package parameters.</param>
        /// <returns><c>true</c> when an element was read, otherwise <c>false</c>.</returns>
        internal override bool HandleElement(XmlReader reader)
        {
            // Each Software child is added to Softwares in document order, and then its own
            // ReadXml consumes it. ReadToNextSibling moves on to the next child and ends the loop
            // when none remains. Returning true tells the base loop that the element was handled.
            if (reader.LocalName == SoftwaresTag)
            {
                var result = reader.ReadToDescendant("Software", reader.NamespaceURI);
                while (result)
                {
                    var software = new Software(DataStreamSource)
                    {
                        schemaVersion = schemaVersion,
                        FileRoot = FileRoot
                    };
                    Softwares.Add(software);
                    ((IApciPlusXmlSerializable)software).ReadXml(reader);
                    result = reader.ReadToNextSibling("Software", reader.NamespaceURI);
                }
                return true;
            }

            if (reader.LocalName == BootloaderTag)
            {
                // The bootloader takes the package's source, schema version and file root. Its
                // ReadXml begins on this same Bootloader element, because ReadToStartElement stops
                // at once on a matching start tag.
                Bootloader = new Bootloader(this.DataStreamSource, schemaVersion) { FileRoot = this.FileRoot };
                ((IApciPlusXmlSerializable)Bootloader).ReadXml(reader);
                return true;
            }

            return false;
        }

        internal override void ReadAttributes(XmlReader reader)
        {
            // Called by the base ReadXml while the reader is on the SoftwarePackage start tag.
            // Node family, type and position become null when they are missing or not integers:
            // NodeType="12" gives 12, and NodeType="x" gives null. The hardware part number is
            // kept as raw text.
            TargetNodeInfo = new TargetNodeInfo()
            {
                NodeFamily = TryReadAttribute(reader, "NodeFamily"),
                NodeType = TryReadAttribute(reader, "NodeType"),
                NodePosition = TryReadAttribute(reader, "NodePosition"),
                HardwarePartNumber = reader.GetAttribute("HardwarePartNumber")
            };
        }

        /// <summary>
        /// Leaves DataStreamSource null and the schema version at "1.0"; the factories use the
        /// private constructor instead.
        /// </summary>
        public SoftwarePackage()
        { }

        private SoftwarePackage(IDataStreamSource source, string schemaVersion) : base(source, schemaVersion) { }

        #endregion

        public override long TotalSoftwareSize
        {
            get
            {
                // Sums the size of every software, so an empty list gives 0. TotalSize in the base
                // class adds the secondary bootloader on top of this.
                long total = 0;
                foreach (var software in Softwares)
                {
                    total += software.TotalSize;
                }
                return total;
            }
        }

        public override uint LowSoftwareAddress
        {
            get
            {
                // The search starts at uint.MaxValue so that any software lowers it, and with no
                // software the result stays uint.MaxValue. For example, softwares with LowAddress
                // 0x1000 and 0x8000 give 0x1000.
                uint lowAddress = uint.MaxValue;
                foreach (var software in Softwares)
                {
                    uint low = software.LowAddress;
                    if (low < lowAddress)
                    {
                        lowAddress = low;
                    }
                }
                return lowAddress;
            }
        }

        public override uint HighSoftwareAddress
        {
            get
            {
                // Keeps the largest HighAddress and returns 0 when there is no software. For
                // example, HighAddress values 0x1FFF and 0x80FF give 0x80FF.
                uint highAddress = 0;
                foreach (var software in Softwares)
                {
                    uint high = software.HighAddress;
                    if (high > highAddress)
                    {
                        highAddress = high;
                    }
                }
                return highAddress;
            }
        }

        internal override void ReadDeprecatedSecurityDataAttribute(XmlReader reader)
        {
            // Called by the base ReadXml on each SecurityData element before that element is
            // consumed. The HWPartNumber attribute sets the package-level HardwarePartNumber,
            // which becomes null when the attribute is absent; it is separate from the part number
            // in TargetNodeInfo.
            HardwarePartNumber = reader.GetAttribute("HWPartNumber");
        }
    }
}
