using System;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;

/// <include file="Documentation/ProjectDocumentation.xml" path="ProjectDocumentation/ITea2PlusFactory/*" />
namespace Torronix.ApciPlus.Tea2Plus
{

    /// <summary>
    /// TEA2 Plus supports every IFactory member except CreateParameter, which is overridden below
    /// to throw.
    /// </summary>
    public interface ITea2PlusFactory : IFactory
    {
        /// <summary>
        /// Creates SoftwareDownload request
        /// </summary>
        /// <returns>SoftwareDownload request</returns>
        ISoftwareDownload CreateSoftwareDownload();

        /// <summary>
        /// Creates SoftwareDownload request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>SoftwareDownload request</returns>
        ISoftwareDownload CreateSoftwareDownload(IConnection connection);

        [Obsolete]
        IParameter IFactory.CreateParameter(string name, INode node)
        {
            // This is an explicit interface implementation, so it runs only through an IFactory
            // reference. That makes CreateParameter unusable on any CAN or DoIP connection.
            throw new NotSupportedException();
        }
    }
}
