using System.Xml;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload
{
    /// <summary>
    /// Bootloader with secondary bootloader for programming Tea2+ software.
    /// </summary>
    public sealed class Bootloader : ProgrammingPackage, IBootloader
    {
        #region Interface
        /// <summary>
        /// Gets the secondary bootloader to reprogram.
        /// </summary>
        public ISoftware Software { get; set; }


        /// <summary>
        /// Default timing of offset 0 and gradient 0.0115, replaced when BootloaderWriteTime is
        /// present.
        /// </summary>
        public ISoftwareProcessingTime MaximumWriteTime { get; set; } = new LinearSoftwareProcessingTime(0, 0.0115);

        public Bootloader() { }

        internal Bootloader(IDataStreamSource source, string schemaVersion) : base(source, schemaVersion) { }

        /// <summary>
        /// Frees all resources used by this instance.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (Software != null)
                Software.Dispose();
        }
        #endregion

        #region Post package
        private const string BootloaderTag = "Bootloader";
        private const string SoftwareTag = "Software";
        private const string BootloaderWriteTimeTag = "BootloaderWriteTime";

        internal override string GetPackageTag()
        {
            return BootloaderTag;
        }

        /// <summary>
        /// Assumes Software was read; a bootloader without a Software element throws on access.
        /// </summary>
        public override long TotalSoftwareSize
        {
            get { return Software.TotalSize; }
        }

        public override uint LowSoftwareAddress
        {
            get { return Software.LowAddress; }
        }

        public override uint HighSoftwareAddress
        {
            get { return Software.HighAddress; }
        }

        internal override void ReadAttributes(XmlReader reader)
        {
        }

        /// <summary>
        /// Read the element tags for the specific package.
        /// </summary>
        /// <param name="reader">Reader backed by the XML specifying the package parameters.</param>
        /// <returns><c>true</c> when an element was read, otherwise <c>false</c>.</returns>
        internal override bool HandleElement(XmlReader reader)
        {
            // A second Software element replaces the earlier one without disposing it.
            if (reader.LocalName == SoftwareTag)
            {
                Software = new Software(DataStreamSource)
                {
                    schemaVersion = schemaVersion,
                    FileRoot = FileRoot
                };
                ((IApciPlusXmlSerializable)Software).ReadXml(reader);
                return true;
            }

            if (reader.LocalName == BootloaderWriteTimeTag)
            {
                MaximumWriteTime = ReadLinear(reader);
                return true;
            }

            return false;
        }
        #endregion
    }
}
