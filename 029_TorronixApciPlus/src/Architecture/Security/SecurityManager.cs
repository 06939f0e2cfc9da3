using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Tea2Plus;

namespace Torronix.ApciPlus.Architecture.Security;

/// <summary>
/// Handles security levels for various connections and nodes
/// </summary>
internal interface ISecurityManager
{
    /// <summary>
    /// Information to be retrieved in threads
    /// </summary>
    TimeMonitor Monitor { get; }

    /// <summary>
    /// Security is tracked per connection first and per node second.
    /// </summary>
    ISecurityCollection<IConnection, INode> NodeSecurities{ get; }

    /// <summary>
    /// Leaves an extended session by removing the security information for a node on a connection
    /// </summary>
    /// <param name="connection">The connection</param>
    /// <param name="sessionTarget">The session target of the node</param>
    void LeaveExtendedSession(IConnection connection, SessionTarget sessionTarget);
}

/// <summary>
/// Target for a security level
/// </summary>
internal interface ISecurityTarget
{
    /// <summary>
    /// Priority orders this target among the others taking part in the same security change.
    /// </summary>
    void Initialize(ISecurityData securityData, byte securityLevel, Tea2Plus.Entities.Fingerprint fingeprint, IEnumerable<Communication.Iso14229.ApplicationLayer.DataIdentifier> dids, int priority);
    /// <summary>
    /// Takes the same arguments as Initialize, so the level can be left exactly as it was entered.
    /// </summary>
    void Terminate(ISecurityData securityData, byte securityLevel, Tea2Plus.Entities.Fingerprint fingerprint, IEnumerable<Communication.Iso14229.ApplicationLayer.DataIdentifier> dids, int priority);
}
