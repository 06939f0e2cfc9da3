/*
 * Defines enter and leave modes, and a contract for entering or leaving a security level given
 * security data, a fingerprint and data identifiers, while exposing a counter and the current
 * level.
 */
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Architecture.Security;

internal enum SecurityMode
{
    Enter = 0x00,
    Leave = 0x01,
}

/// <summary>
/// Handles the security level of a node
/// </summary>
internal interface ISecurity
{
    void Enter(ISecurityData securityData, byte securityLevel, Fingerprint fingerprint, IEnumerable<DataIdentifier> dids);

    void Leave(ISecurityData securityData, byte securityLevel, Fingerprint fingerprint, IEnumerable<DataIdentifier> dids);

    uint Counter { get; set; }

    byte CurrentSecurityLevel { get; set; }

    void ResetSecurity();
}
