using System;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2Plus.Commands;

/// <include file="Documentation/ProjectDocumentation.xml" path="ProjectDocumentation/ArchitectureAnalyzer/*" />
namespace Torronix.ApciPlus.Tools
{
    /// <summary>
    /// Analyzes which factory should be used on a connection
    /// </summary>
    public static class ArchitectureAnalyzer
    {
        /// <summary>
        /// Detects which factory should be used depending on the connection
        /// </summary>
        /// <param name="connection">Connection to check</param>
        /// <returns>Factory that is used in connection</returns>
        public static IFactory DetectFactory(IConnection connection)
        {
            // Only the SAE J1587 protocol maps to the TEA2 factory. Every CAN-based protocol (ISO
            // 11898 classic and FD, ISO 15765) and DoIP (ISO 13400) maps to TEA2 Plus. Protocols
            // are compared by equality against each layer's static Protocol value, so the order of
            // checks does not change the result.
            if (connection.Protocol == SaeJ1587.Protocol)
            {
                return new Tea2Factory();
            }
            else if (connection.Protocol == Iso11898DataLinkLayer.Protocol)
            {
                return new Tea2PlusFactory();
            }
            else if (connection.Protocol == Iso15765NetworkLayer.Protocol)
            {
                return new Tea2PlusFactory();
            }
            else if (connection.Protocol == Iso13400NetworkLayer.Protocol)
            {
                return new Tea2PlusFactory();
            }
            else if (connection.Protocol == Iso11898FdDataLinkLayer.Protocol)
            {
                return new Tea2PlusFactory();
            }
            // An unrecognised protocol gives null rather than an exception, so callers must check
            // the result before using it. A null connection throws when Protocol is read.
            return null;
        }
    }
}
