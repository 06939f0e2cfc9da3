/*
 * Runs the coordinated security control of the base task, passing false as the base constructor's
 * final argument. It also changes how coordination failures are reported.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Architecture.Security;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class GuardedCoordinatedSecurityControlTask : CoordinatedSecurityControlTask
{
    internal GuardedCoordinatedSecurityControlTask(
        ISecurityData securityData,
        IDiagnosticServices appLayer,
        ushort sa,
        ushort ta,
        TAType taType,
        bool suppressPositiveResponse,
        byte securityLevel,
        SecurityMode securityMode,
        Fingerprint? fingerprint,
        IEnumerable<DataIdentifier>? dids,
        int priority)
        : base(securityData, appLayer, sa, ta, taType, suppressPositiveResponse, securityLevel, securityMode, fingerprint, dids, priority, false)
    {
    }

    internal override void Coordinate()
    {
        // Any exception thrown during base coordination, of any type, is stored with Set instead
        // of propagating to the caller.
        try
        {
            base.Coordinate();
        }
        catch (Exception exception)
        {
            Set(exception);
        }
    }
}
