/*
 * Reads snapshot data for one DTC. For a given record number it sends a single request; for record
 * number 0xFF it sends separate requests per record type and joins their data. In the 0xFF case
 * the two requests are wrapped in Shield with a RequestOutOfRange predicate, and a Cliff step
 * queued after them adds a supported-DTC request when neither completed. GetResult and Exception
 * check which child tasks exist to decide whether the answer comes from the single request, the
 * joined records or the supported-DTC list.
 */
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class ReportDtcSnapshotRecordByDtcNumber : SequentialTaskSet
{
    private readonly IDiagnosticServices appLayer;
    private readonly ushort sa;
    private readonly ushort ta;
    private readonly TAType taType;
    private readonly bool requestUserDefinedDtc;

    public ReportDtcSnapshotRecordByDtcNumber(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, Dtc dtcMaskRecord,
        byte dtcSnapshotRecordNumber, bool requestUserDefinedDtc, int priority)
        : base(priority)
    {
        this.appLayer = appLayer;
        this.sa = sa;
        this.ta = ta;
        this.taType = taType;
        DtcMaskRecord = dtcMaskRecord;
        this.requestUserDefinedDtc = requestUserDefinedDtc;
        // 0xFF is not sent as such; it is replaced by the StoredWhenConfirmed and
        // StoredAtPrefailed requests plus the result check.
        if (dtcSnapshotRecordNumber == 0xFF)
        {
            AddIndividualTasksForAllRecords();
        }
        else
        {
            AddTaskForSpecificRecord(dtcSnapshotRecordNumber);
        }
    }

    private void AddTaskForSpecificRecord(byte dtcSnapshotRecordNumber)
    {
        // No skip predicate is passed here, so every negative response takes the normal path in
        // that task.
        Add(new ReportDtcSnapshotRecordByDtcNumberOriginal(appLayer, sa, ta, taType, DtcMaskRecord, dtcSnapshotRecordNumber, requestUserDefinedDtc,
            Priority, skipLoggingOfError: null));
    }

    private void AddIndividualTasksForAllRecords()
    {
        AddShieldedTask(SnapshotRecordNumber.StoredWhenConfirmed);
        AddShieldedTask(SnapshotRecordNumber.StoredAtPrefailed);
        AddTaskToCheckResult();
    }

    private void AddTaskToCheckResult()
    {
        // Queued after the two record requests, so its callback can inspect their states.
        Add(new Cliff(this, CheckResultOfIndividualRecords));
    }

    private void CheckResultOfIndividualRecords()
    {
        if (!(GetOkTasks().Any()))
        {
            AddRequestForSupportedDtcs();
        }
    }

    private void AddRequestForSupportedDtcs()
    {
        Add(new ReportSupportedDtc(appLayer, sa, ta, taType, Priority));
    }

    private void AddShieldedTask(SnapshotRecordNumber dtcSnapshotRecordNumber)
    {
        // SkipLoggingOfError makes the inner task conclude quietly on RequestOutOfRange, and
        // ShouldErrorBeIgnored is the Shield's predicate for that same case.
        var task = new Shield<ReportDtcSnapshotRecordByDtcNumberOriginal>(new ReportDtcSnapshotRecordByDtcNumberOriginal(appLayer, sa, ta,
            taType, DtcMaskRecord, (byte)dtcSnapshotRecordNumber, requestUserDefinedDtc, Priority, SkipLoggingOfError),
            ShouldErrorBeIgnored);
        Add(task);
    }

    private static bool ShouldErrorBeIgnored(ReportDtcSnapshotRecordByDtcNumberOriginal task)
    {
        return IsRequestOutOfRange(task);
    }

    private static bool IsRequestOutOfRange(ITask task)
    {
        return IsOutOfRange(task.Exception as Iso14229NegativeResponseException);
    }

    private static bool IsOutOfRange(Iso14229NegativeResponseException? error)
    {
        // Only a negative response whose NRC equals RequestOutOfRange matches; other exceptions
        // and null give false.
        return error != null && error.Nrc == (byte)NegativeResponseCode.RequestOutOfRange;
    }

    public bool SkipLoggingOfError(Iso14229NegativeResponseException error)
    {
        return IsOutOfRange(error);
    }

    public Dtc DtcMaskRecord { get; private set; }

    public SnapshotResult? GetResult()
    {
        // An unwrapped ReportDtcSnapshotRecordByDtcNumberOriginal child is added only in the
        // single-record case; otherwise the answer is built from the shielded tasks.
        var task = this.SingleOrDefaultOfType<ReportDtcSnapshotRecordByDtcNumberOriginal>();
        if (task != null)
        {
            return task.GetResult();
        }
        return GetResultFromIndividualRecordTasks();
    }

    private IEnumerable<ReportDtcSnapshotRecordByDtcNumberOriginal> GetOkTasks()
    {
        // The query is lazy, so each enumeration re-reads the task states.
        return TasksOfType<Shield<ReportDtcSnapshotRecordByDtcNumberOriginal>>().Select(s => s.Shielded)
            .Where(t => t.State == TaskState.Completed);
    }

    private SnapshotResult? GetResultFromIndividualRecordTasks()
    {
        var tasks = GetOkTasks();
        if (!tasks.Any())
        {
            return new()
            {
                DtcStatus = GetStatusFromSupportedDtcsRequest(),
                SnapshotData = Array.Empty<byte>()
            };
        }
        // Data from completed tasks is joined in task order, StoredWhenConfirmed first. For
        // example, 3 bytes and 5 bytes give one 8-byte array, with the status taken from the first
        // completed task.
        var list = new List<byte>();
        foreach (var task in tasks)
        {
            list.AddRange(task.GetResult()!.SnapshotData);
        }
        return new SnapshotResult()
        {
            DtcStatus = tasks.First().GetResult()!.DtcStatus,
            SnapshotData = list.ToArray(),
        };
    }

    private DtcStatusByte GetStatusFromSupportedDtcsRequest()
    {
        // Looks up the faults reported by the node at ta and takes the one whose Dtc equals the
        // mask record; more than one match makes SingleOrDefault throw.
        var result = this.SingleOfType<ReportSupportedDtc>().GetResult();
        Tea2PlusNodeId responderAddress = new(ta);

        if (result.ContainsKey(responderAddress))
        {
            var fault = result[new Tea2PlusNodeId(ta)].SingleOrDefault(f => f.Dtc.Equals(DtcMaskRecord));
            if (fault != null)
            {
                return fault.DtcStatusByte;
            }
        }

        Exception error = new("A requestOutOfRange response was not really received. This code is a temporary fix to cope with ECU deficiency. ROOR would have been received if the original code would have been used.");
        // With no matching fault, the read fails as a RequestOutOfRange negative response to
        // ReadDTCInformation from ta.
        throw new Iso14229NegativeResponseException(ta, (byte)ServiceIdentifier.ReadDTCInformation, (byte)NegativeResponseCode.RequestOutOfRange, error);
    }

    public override Exception? Exception
    {
        get
        {
            // The order of precedence is the single-record task's error, then the supported-DTC
            // request's error, then the first failed child whose error is not RequestOutOfRange,
            // or null.
            var task = this.SingleOrDefaultOfType<ReportDtcSnapshotRecordByDtcNumberOriginal>();
            if (task != null)
            {
                return task.Exception;
            }
            var supportedDtcTask = this.SingleOrDefaultOfType<ReportSupportedDtc>();
            if (supportedDtcTask != null)
            {
                return supportedDtcTask.Exception;
            }
            return Tasks.FirstOrDefault(t => t.State == TaskState.Failed && !IsRequestOutOfRange(t))?.Exception;
        }
    }

    private static readonly DoubleLog log = new(typeof(ReportDtcSnapshotRecordByDtcNumber));
}
