using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Schemas;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Securities;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Utilities.Ed25519;
using static Torronix.ApciPlus.Utilities.RSASecurity;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload
{
    /// <summary>
    /// Item containing security data and a collection of software and software requirements.
    /// </summary>
    public abstract class ProgrammingPackage : IProgrammingPackage, IDisposable, IApciPlusXmlSerializable
    {
        /// <summary>
        /// Both timeouts default to uint.MaxValue, so a package whose XML omits them keeps an
        /// unbounded limit.
        /// </summary>
        internal ProgrammingPackage()
        {
            PackageProgrammingTimeouts = new PackageProgrammingTimeouts()
            {
                MaximumHardResetMs = uint.MaxValue,
                MaximumCheckProgrammingDependenciesMs = uint.MaxValue,
            };
        }

        /// <summary>
        /// Chains to the parameterless constructor so the default timeouts are in place before any
        /// XML is read.
        /// </summary>
        internal ProgrammingPackage(IDataStreamSource source, string schemaVersion) : this()
        {
            DataStreamSource = source;
            this.schemaVersion = schemaVersion;
        }

        internal IDataStreamSource DataStreamSource { get; set; }

        /// <summary>
        /// Gets or sets the directory that software files of the package are relative to.
        /// </summary>
        public string FileRoot { get; set; } = "";

        /// <summary>
        /// Gets the total size of the software in the package.
        /// </summary>
        public abstract long TotalSoftwareSize { get; }

        /// <summary>
        /// Gets the lowest software address in the package.
        /// </summary>
        public abstract uint LowSoftwareAddress { get; }

        /// <summary>
        /// Gets the highest software address in the package.
        /// </summary>
        public abstract uint HighSoftwareAddress { get; }

        /// <summary>
        /// Frees all resources used by this instance.
        /// </summary>
        public virtual void Dispose()
        {
            // The subclass overrides call this first and then release their own software.
            secondaryBootloader?.Dispose();
        }

        /// <summary>
        /// Gets the timeouts for reset operations, failed programming dependency checks etc.
        /// </summary>
        public PackageProgrammingTimeouts PackageProgrammingTimeouts { get; internal set; }

        /// <summary>
        /// Gets whether the DoIP transport protocol should be used for programming.
        /// </summary>
        /// <remarks>
        /// If set to false, the Diagnostics over CAN (DoC) protocol will be used. If not set, the system default will be used.
        /// </remarks>
        public bool? DoipEnabled { get; set; }

        /// <summary>
        /// Gets or sets the security data of the package.
        /// </summary>
        public ISecurityData SecurityData { get; set; }

        object IProgrammingPackage.SecurityData
        {
            get { return SecurityData; }
            set
            {
                // Null is accepted and clears the data; any other value must implement
                // ISecurityData or Check.Require rejects it.
                if (value == null)
                {
                    SecurityData = null;
                    return;
                }
                Check.Require(log, value is ISecurityData, "value", "value must implement ISecurityData");
                SecurityData = value as ISecurityData;
            }
        }

        /// <summary>
        /// Gets or sets the secondary bootloader of the package.
        /// </summary>
        public ISoftware SecondaryBootloader
        {
            get { return secondaryBootloader; }
            set { secondaryBootloader = value; }
        }

        /// <summary>
        /// Gets the total size of the software including the secondary bootloader.
        /// </summary>
        public long TotalSize
        {
            get
            {
                long total = TotalSoftwareSize;
                if (secondaryBootloader != null)
                {
                    total += secondaryBootloader.TotalSize;
                }
                return total;
            }
        }

        /// <summary>
        /// Gets or sets the time needed to validate the software.
        /// </summary>
        public ISoftwareProcessingTime SoftwareValidationTime
        {
            get { return signatureCalculationTime; }
            set { signatureCalculationTime = value; }
        }

        /// <summary>
        /// Fetches the package type description.
        /// </summary>
        /// <returns>XML tag for the specific package type.</returns>
        internal abstract string GetPackageTag();

        /// <summary>
        /// Reads the attributes for the specific package.
        /// </summary>
        /// <param name="reader">Reader backed by the XML specifying the package parameters.</param>
        internal abstract void ReadAttributes(XmlReader reader);

        /// <summary>
        /// Read the element tags for the specific package.
        /// </summary>
        /// <param name="reader">Reader backed by the XML specifying the package parameters.</param>
        /// <returns><c>true</c> when an element was read, otherwise <c>false</c>.</returns>
        internal abstract bool HandleElement(XmlReader reader);

        #region IApciPlusXmlSerializable
        void IApciPlusXmlSerializable.ReadXml(XmlReader reader)
        {
            // Skips forward to the package tag; XmlMissingTagException is thrown if the tag never
            // appears.
            ReadToStartElement(reader, GetPackageTag());
            ReadAttributes(reader);

            // Attributes are read while the reader is still on the start tag, before it moves into
            // the children.
            PackageProgrammingTimeouts.MaximumHardResetMs = TryReadUint(reader, "MaximumHardResetMs", uint.MaxValue);
            PackageProgrammingTimeouts.MaximumCheckProgrammingDependenciesMs = TryReadUint(reader, "MaximumCheckProgrammingDependenciesMs", uint.MaxValue);
            DoipEnabled = TryReadBool(reader, "DoipEnabled");

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            // The loop ends at the end tag that sits at this depth, so nested end tags inside
            // children are passed over.
            var startDepth = reader.Depth;
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement || reader.Depth > startDepth)
            {
                if (!reader.IsStartElement())
                {
                    reader.Read();
                    continue;
                }

                // Moves into the first Software child; if there is none, the loop moves on past
                // this element.
                if (reader.LocalName == SecondaryBootloaderTag)
                {
                    if (!reader.ReadToDescendant("Software", reader.NamespaceURI))
                    {
                        reader.Read();
                        continue;
                    }
                    Software software = new Software(DataStreamSource) { schemaVersion = schemaVersion, FileRoot = FileRoot };
                    secondaryBootloader = software;
                    ((IApciPlusXmlSerializable)software).ReadXml(reader);
                    // Software that does not state its module type is taken as SBL in this
                    // position.
                    if (software.ModuleType == ModuleType.Invalid)
                    {
                        software.ModuleType = ModuleType.SBL;
                    }
                }
                else if (reader.LocalName == SecurityDataTag)
                {
                    // Level is required; byte.Parse throws on a missing or out-of-range value, and
                    // the caller wraps that as a parse error.
                    byte level = byte.Parse(reader.GetAttribute("Level"));
                    byte[] accessData = null;
                    if(reader.GetAttribute("AccessData") != null)
                    {
                        accessData = Convert.FromBase64String(reader.GetAttribute("AccessData"));
                    }
                    string algorithmText = reader.GetAttribute("Algorithm");
                    // Must run before ReadOuterXml, which moves the reader past this element.
                    ReadDeprecatedSecurityDataAttribute(reader);
                    var securityKeyXml = reader.ReadOuterXml();
                    SecurityAlgorithm componentKeyAlgorithm;
                    // The parse result is ignored; unknown text leaves the enum at its default
                    // value, and a value matching none of the branches leaves SecurityData
                    // unchanged.
                    Enum.TryParse(algorithmText, ignoreCase: true, result: out componentKeyAlgorithm);
                    if (componentKeyAlgorithm.Equals(SecurityAlgorithm.OnesComplement))
                    {
                        SecurityData = new DevelopmentSecurityData(level, accessData, DevelopmentKeyCalculation.OnesComplement);
                    }
                    else if (componentKeyAlgorithm.Equals(SecurityAlgorithm.RSA_1024bit))
                    {
                        RSAKey rsaKey = RSAKey.ReadFromXml(new StringReader(securityKeyXml));
                        SecurityData = new RSASecurityData(level, accessData, rsaKey);
                    }
                    else if (componentKeyAlgorithm.Equals(SecurityAlgorithm.Ed25519))
                    {
                        Ed25519Key ed25519Key = Ed25519Key.ReadFromXml(new StringReader(securityKeyXml));
                        SecurityData = new Ed25519SecurityData(level, accessData, ed25519Key);
                    }
                }
                else if (reader.LocalName == SignatureCalculationTimeTag)
                {
                    // Replaces the default of offset 0 and gradient 0.0115.
                    signatureCalculationTime = ReadLinear(reader);
                }
                else if (HandleElement(reader))
                {
                    // handled by subclass
                }
                else
                {
                    //Just ignore unknown tags
                    reader.Read();
                }
            }
        }

        /// <summary>
        /// A missing or bad Offset becomes 0, while a missing or bad Gradient throws. This consumes
        /// the element.
        /// </summary>
        internal LinearSoftwareProcessingTime ReadLinear(XmlReader reader)
        {
            // Old signing tools might not produce an offset and 0 is the least error that we can write here.
            double offset;
            double.TryParse(
                s: reader.GetAttribute("Offset"),
                style: NumberStyles.Number,
                provider: NumberFormatInfo.InvariantInfo,
                result: out offset);
            // Parsing uses the invariant culture, so "0.5" reads the same on every machine locale.
            double gradient = double.Parse(
                s: reader.GetAttribute("Gradient"),
                provider: NumberFormatInfo.InvariantInfo);
            reader.ReadElementString();
            return new LinearSoftwareProcessingTime(offset, gradient);
        }

        /// <summary>
        /// A no-op hook; SoftwarePackage overrides it to pick up a legacy attribute from
        /// SecurityData.
        /// </summary>
        internal virtual void ReadDeprecatedSecurityDataAttribute(XmlReader reader)
        {
        }

        [Obsolete("Not Supported,implemented due to interface")]
        void IApciPlusXmlSerializable.WriteXml(XmlWriter writer)
        {
            throw new NotSupportedException("Not supported,implemented due to interface");
        }
        #endregion

        #region Protected
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ProgrammingPackage)));

        internal ISoftware secondaryBootloader;

        private const string SecurityDataTag = "SecurityData";
        private const string SecondaryBootloaderTag = "SecondaryBootloader";
        private const string SignatureCalculationTimeTag = "SignatureCalculationTime";

        internal ISoftwareProcessingTime signatureCalculationTime = new LinearSoftwareProcessingTime(0, 0.0115);

        internal string schemaVersion = "1.0";

        /// <summary>
        /// Advances past nodes until a start tag with a matching local name is found; reaching the
        /// end of input throws.
        /// </summary>
        internal static void ReadToStartElement(XmlReader reader, string tagName)
        {
            while (!reader.IsStartElement() || reader.LocalName != tagName)
            {
                if (!reader.Read())
                {
                    var message = string.Format("Could not find XML tag \"{0}\".", tagName);
                    throw log.Error(new XmlMissingTagException(tagName, message));
                }
            }
        }

        /// <summary>
        /// Empty, missing or non-integer text gives null rather than throwing.
        /// </summary>
        internal static int? TryReadAttribute(XmlReader reader, string attributeName)
        {
            var attributeString = reader.GetAttribute(attributeName);
            int attributeValue;
            if (!string.IsNullOrEmpty(attributeString) && int.TryParse(attributeString, out attributeValue))
            {
                return attributeValue;
            }
            return null;
        }

        /// <summary>
        /// Negative or overflowing text falls back to the default, as does an absent attribute.
        /// </summary>
        internal static uint TryReadUint(XmlReader reader, string attributeName, uint defaultValue)
        {
            var attributeString = reader.GetAttribute(attributeName);
            uint attributeValue;
            if (!string.IsNullOrEmpty(attributeString) && uint.TryParse(attributeString, out attributeValue))
            {
                return attributeValue;
            }
            return defaultValue;
        }

        internal static bool? TryReadBool(XmlReader reader, string attributeName)
        {
            string attributeString = reader.GetAttribute(attributeName);
            bool attributeValue;
            if (!string.IsNullOrEmpty(attributeString) && bool.TryParse(attributeString, out attributeValue))
            {
                return attributeValue;
            }
            return null;
        }

        /// <summary>
        /// Uses the invariant culture and allows exponents, so "1e3" gives 1000.
        /// </summary>
        internal static double TryReadDouble(XmlReader reader, string attributeName, double defaultValue)
        {
            var attributeString = reader.GetAttribute(attributeName);
            double attributeValue;

            if (!string.IsNullOrEmpty(attributeString) &&
                double.TryParse(
                    s: attributeString,
                    style: NumberStyles.Number | NumberStyles.AllowExponent,
                    provider: NumberFormatInfo.InvariantInfo,
                    result: out attributeValue))
            {
                return attributeValue;
            }
            return defaultValue;
        }
        #endregion
    }
}
