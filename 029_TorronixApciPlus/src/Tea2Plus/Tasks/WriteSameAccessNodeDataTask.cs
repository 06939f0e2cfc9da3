/*
 * Writes memory ranges and data identifiers to one node under one access level, as a single
 * sequential task set. If security data is given, the sequence is wrapped in a coordinated
 * security enter before the writes and a matching leave after them. Both of these include the
 * application data fingerprint identifier. The memory-range task gets CreateResetAndRestoreTask as
 * its factory, so buffer resets reuse this task's security data, access level, fingerprint and
 * node. Initiate must be called to start both write sub-tasks. Progress and results are read back
 * from those two sub-tasks.
 */
using Torronix.ApciPlus.Architecture.Security;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Entities;
using CommunicationSessionType = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.SessionType;
using System.Collections;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities.Memory;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class WriteSameAccessNodeDataTask :SequentialTaskSet
{
    /// <summary>
    /// Holds only the enter task; the leave task is added to the set without being stored.
    /// </summary>
    private CoordinatedSecurityControlTask coordinatedSecurityControlTask;
    private IDiagnosticServices appLayer;
    private ushort sa;
    private int priority;
    private Fingerprint fingerprint;
    private ISecurityData securityData;

    public WriteSameAccessNodeDataTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusNode node, bool abortNodeOnFirstFailure, ISecurityData securityData, byte accessLevel, int priority, Fingerprint fingerprint, CommunicationSessionType sessionType) : base(priority)
    {
        this.appLayer = appLayer;
        this.sa = sa;
        this.priority = priority;

        AccessLevel = accessLevel;
        Node = node;
        this.fingerprint = fingerprint;
        this.securityData = securityData;

        // Without security data, the set is just the two write tasks, with no enter or leave
        // steps.
        bool security = false;
        if (securityData != null)
        {
            security = true;
            coordinatedSecurityControlTask = new CoordinatedSecurityControlTask(securityData, appLayer, sa, Node.Id.PhysicalAddress, TAType.Physical, false, accessLevel, SecurityMode.Enter, fingerprint, new DataIdentifier[] { DataIdentifier.applicationDataFingerprint}, priority);
            Add(coordinatedSecurityControlTask);
        }

        // Added before the data identifier writes, so memory ranges run first within the set.
        WriteMemoryRangesTask = new WriteMemoryRangesTask(appLayer, sa, node.Id.PhysicalAddress, abortNodeOnFirstFailure, priority, sessionType, CreateResetAndRestoreTask);
        Add(WriteMemoryRangesTask);

        WriteDataIdentifiersTask = new WriteDataIdentifiersTask(appLayer, sa, node.Id.PhysicalAddress, TAType.Physical, abortNodeOnFirstFailure, priority);
        Add(WriteDataIdentifiersTask);

        if (security)
        {
            var coordinatedSecurityControlTask = new CoordinatedSecurityControlTask(securityData, appLayer, sa, Node.Id.PhysicalAddress, TAType.Physical, false, accessLevel, SecurityMode.Leave, fingerprint, new DataIdentifier[] { DataIdentifier.applicationDataFingerprint }, priority);
            Add(coordinatedSecurityControlTask);
        }
    }

    /// <summary>
    /// Passed to WriteMemoryRangesTask as its factory. The reset type is cast to its byte value,
    /// and the task restores the session and security with the fingerprint identifier.
    /// </summary>
    private ITask CreateResetAndRestoreTask(ECUResetSubfunction resetType, CommunicationSessionType sessionType)
    {
        return new ResetAndRestoreTask(securityData, appLayer, sa, Node, TAType.Physical, false, AccessLevel, (byte) resetType, priority, sessionType, fingerprint, new DataIdentifier[] { DataIdentifier.applicationDataFingerprint});
    }

    public Tea2PlusNode Node { get; }

    /// <summary>
    /// Memory ranges are initiated before data identifiers.
    /// </summary>
    internal void Initiate()
    {
        WriteMemoryRangesTask.Initiate();
        WriteDataIdentifiersTask.Initiate();
    }

    public byte AccessLevel { get; private set; }
    public WriteMemoryRangesTask WriteMemoryRangesTask { get; set; }
    public WriteDataIdentifiersTask WriteDataIdentifiersTask { get; set; }

    /// <summary>
    /// Averages the two sub-tasks' percentages, weighted by how many tasks each holds, with integer
    /// division. Example: 3 memory tasks at 50% and 1 identifier task at 100% gives (150 + 100) / 4
    /// = 62.
    /// </summary>
    public override Progress GetProgress()
    {
        int noOfServiceTasks = NumberOfServiceTasks;

        // With no service tasks at all, the write is reported as finished with zero ECU resets,
        // which also avoids dividing by zero.
        if (noOfServiceTasks == 0)
            return new Progress(100, new Commands.ParameterUpdateProgressDetails(){EcuResets = 0});

        int totalPercentage = 0;

        Progress memoryProgress = WriteMemoryRangesTask.GetProgress();
        totalPercentage += memoryProgress.Percentage * NumberOfMemoryRangesTasks;
        totalPercentage += WriteDataIdentifiersTask.GetProgress().Percentage * NumberOfDataIdentifiersTasks;
        int combinedPercentage = totalPercentage / noOfServiceTasks;

        // Reset details come from the memory progress when they are parameter-update details;
        // otherwise zero resets are reported.
        return new Progress(combinedPercentage, memoryProgress.Details is ParameterUpdateProgressDetails ? memoryProgress.Details : new ParameterUpdateProgressDetails() { EcuResets = 0 });
    }

    public int NumberOfServiceTasks
    {
        get { return NumberOfMemoryRangesTasks + NumberOfDataIdentifiersTasks; }
    }

    public int NumberOfMemoryRangesTasks
    {
        get { return WriteMemoryRangesTask.Tasks.Count; }
    }

    public int NumberOfDataIdentifiersTasks
    {
        get { return WriteDataIdentifiersTask.Tasks.Count; }
    }

    public ResultWriteMemoryRangesResult GetMemoryRangesResult()
    {
        return WriteMemoryRangesTask.GetResult();
    }

    public IList<WriteDataIdentifiersTask.WriteDataIdentifierResult> GetDidResults()
    {
        return WriteDataIdentifiersTask.GetResult();
    }
}
