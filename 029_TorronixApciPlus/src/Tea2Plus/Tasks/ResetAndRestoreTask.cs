/*
 * Resets an ECU and then writes back the session counters kept for it. Init queues the steps in a
 * fixed order: a callback that snapshots the node and functional counters before wake-up
 * detection, the coordinated reset, the wake-up detection, a callback that writes the snapshot
 * back, and a security control task when security data is given. The two callbacks share the
 * counter fields, so the restore depends on the save having run first.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Security;
using Torronix.ApciPlus.Architecture.Sessions;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// Uses EcuAwakeDetectTask and CoordinatedEcuResetTask to perform an ECU reset, restores the session counters and optionally performs Coordinated Security Control.
    /// </summary>
    internal class ResetAndRestoreTask : SequentialTaskSet
    {
        private IDiagnosticServices appLayer;
        private ushort sa;
        private readonly Tea2PlusNode node;
        private int priority;
        private byte securityLevel;
        private TAType taType;
        private bool suppressPositiveResponse;
        private byte resetType;
        private Fingerprint fingerprint;
        private IEnumerable<DataIdentifier> dids;
        private ISecurityData securityData;
        private SessionType sessionType;

        /// <summary>
        /// Snapshot taken by SaveSessionCounters and written back by RestoreNodeSessionCount; both
        /// stay 0 until the save runs.
        /// </summary>
        private uint nodeSessionCount;
        private uint functionalSessionCount;

        internal ResetAndRestoreTask(ISecurityData securityData, IDiagnosticServices appLayer, ushort sa, Tea2PlusNode node, 
            TAType taType, bool suppressPositiveResponse, byte securityLevel, byte resetType, int priority, 
            SessionType sessionType, Fingerprint fingerprint, IEnumerable<DataIdentifier> dids)
            : base(priority)
        {
            this.appLayer = appLayer;
            this.sa = sa;
            this.node = node;
            this.taType = taType;
            this.suppressPositiveResponse = suppressPositiveResponse;
            this.resetType = resetType;
            this.priority = priority;
            this.fingerprint = fingerprint;
            this.dids = dids;
            this.securityLevel = securityLevel;
            this.securityData = securityData;
            this.sessionType = sessionType;
            Init();
        }


        private void Init()
        {
            EcuAwakeDetectTask awakeTask = new EcuAwakeDetectTask(appLayer, sa, node, taType, priority, sessionType);
            
            // The same awakeTask instance is wrapped here and added again after the reset, so a
            // SessionType chosen in SaveSessionCounters applies to that later entry.
            Add(new Cliff<EcuAwakeDetectTask>(awakeTask, this.SaveSessionCounters));

            var ecuResetTask = new CoordinatedEcuResetTask(appLayer, sa, node, taType, suppressPositiveResponse, resetType, false, this.Priority);

            Add(ecuResetTask);
            Add(awakeTask);

            // Placed after the reset and wake-up detection entries, so the saved counters
            // overwrite whatever those steps left in the coordinator.
            Add(new Cliff(this, this.RestoreNodeSessionCount));

            // Without security data no security control task is queued, and the set ends with the
            // restore.
            if (securityData != null)
            {
                CoordinatedSecurityControlTask cscTask = new CoordinatedSecurityControlTask(securityData, appLayer, sa, node.Id.PhysicalAddress, taType,
                    suppressPositiveResponse, securityLevel, SecurityMode.Enter, fingerprint, dids, base.Priority);
                Add(cscTask);
            }
        }

        private void RestoreNodeSessionCount()
        {
            var sessionManager = Tea2PlusContext.SessionManager;
            var connection = Tea2PlusContext.CommunicationBroker.GetConnection(appLayer);
            // Uses the same lookup path as SaveSessionCounters: the connection for appLayer
            // selects the coordinator, and node.Id selects the node session whose counter is
            // restored.
            var sessionCoordinator = sessionManager.SessionCoordinators[connection];
            sessionCoordinator.NodeSessions[node.Id].Counter = this.nodeSessionCount;
            sessionCoordinator.FunctionalSessionCount = this.functionalSessionCount;
        }

        private void SaveSessionCounters(EcuAwakeDetectTask task)
        {
            var sessionManager = Tea2PlusContext.SessionManager;
            var connection = Tea2PlusContext.CommunicationBroker.GetConnection(appLayer);
            var sessionCoordinator = sessionManager.SessionCoordinators[connection];
            this.nodeSessionCount = sessionCoordinator.NodeSessions[node.Id].Counter;
            this.functionalSessionCount = sessionCoordinator.FunctionalSessionCount;

            // If either counter is above zero, the wake-up detection is switched to the extended
            // diagnostic session. For example, a node counter of 2 with a functional count of 0
            // selects it, while both at 0 leave the SessionType given to the constructor.
            if (this.nodeSessionCount > 0 || sessionCoordinator.FunctionalSessionCount > 0)
            {
                task.SessionType = SessionType.ExtendedDiagnosticSession;
            }
        }
    }
}
