using System;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition
{
    /// <summary>
    /// Properties of all supported version of parameter metadata.
    /// </summary>
    internal static class ParameterMetadataVersion
    {
        /// <summary>
        /// Each access returns a new XmlVersion instance.
        /// </summary>
        public static XmlVersion V22 { get { return new XmlVersion("2.2", ParameterMetadata2_2.Namespace.ToString()); } }
        public static XmlVersion V23 { get { return new XmlVersion("2.3", "http://esw.torronix.com/parametermetadata/2_3"); } }

        /// <summary>
        /// Get the data definition version that is embedded in the parameter metadata.
        /// </summary>
        public static XmlVersion GetDataDefinitionVersion(XmlVersion parameterMetadataVersion)
        {
            if (parameterMetadataVersion.Version == "2.2")
                return DataDefinitionVersion.V12;
            if (parameterMetadataVersion.Version == "2.3")
                return DataDefinitionVersion.V13;
            throw new NotSupportedException(string.Format("Unknown ParameterMetadata version: {0}.", parameterMetadataVersion));
        }
    }
}
