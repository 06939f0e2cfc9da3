/*
 * Wraps one ReportDtcBySeverityMask request to a trailer node, sent to the node's gateway address
 * with the node's own address given separately. It asks for DTCs with severity maintenance-only,
 * check-at-next-halt or check-immediately and with the test-failed status bit. GetResult turns the
 * per-node DTC lists into trailer faults ordered by descending severity. If a node reports the
 * same DTC twice, the result is instead empty and carries a FaultException. PopProgressItems
 * reuses GetResult, so it yields faults only once the set has completed, and it throws if the set
 * failed.
 */
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class TrailerFaultRequestTask : SequentialTaskSet
{
    #region Logging objects

    private static readonly BothLogs Log = new(new DoubleLog(typeof(TrailerFaultRequestTask)));

    #endregion

    #region Private fields

    private readonly ReportDtcBySeverityMask _task;

    #endregion

    #region Constructors

    internal TrailerFaultRequestTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusTrailerNode node, int priority): base(priority)
    {
        // The severity flags are OR'd into one mask, so a DTC matching any of the three severities
        // qualifies.
        _task = new ReportDtcBySeverityMask(appLayer, sa, node.GatewayAddress, TAType.Physical, node.Address,
            DtcSeverity.MaintenanceOnly | DtcSeverity.CheckAtNextHalt
            |
            DtcSeverity.CheckImediately, DtcStatusByte.TestFailed, Priority);

        Add(_task);
    }

    #endregion

    #region Methods
    /// <summary>
    /// Throws the first subtask exception if the set failed; returns true only for Completed, and
    /// false for any state not yet finished.
    /// </summary>
    private bool ValidateTaskCompleted()
    {
        if (State == TaskState.Failed)
        {
            var ex = GetFirstException();
            Check.NotNull.Assert(Log, ex, "Task failed but there is no exception.");

            throw ex;
        }
        return State == TaskState.Completed;
    }

    /// <summary>
    /// Returns null with null errors until the set is completed. On success errors stays an empty
    /// list, and on a duplicate it holds one FaultException.
    /// </summary>
    public TrailerFaultResults? GetResult(out System.Collections.Generic.List<FaultException>? errors)
    {
        if (!ValidateTaskCompleted())
        {
            errors = null;
            return null;
        }
        System.Collections.Generic.List<Tea2PlusTrailerFault> faults = [];

        errors = [];

        var dtcResults = _task.GetResult();
        foreach (Tea2PlusNodeId nodeId in dtcResults.Keys)
        {
            // Cast throws InvalidCastException if any reported fault is not a
            // Tea2PlusFaultForTowing.
            var tea2PlusFaults = dtcResults[nodeId].Cast<Tea2PlusFaultForTowing>().ToList();
            System.Collections.Generic.List<Tea2PlusTrailerFault> trailerFaults = [];
            foreach (var tea2PlusFault in tea2PlusFaults)
            {
                trailerFaults.Add(new Tea2PlusTrailerFault(tea2PlusFault));
            }
            // Stops at the first node with a duplicate: faults already collected from earlier
            // nodes are dropped and later nodes are not examined.
            if (ContainsDuplicates(trailerFaults))
            {
                DuplicateTrailerDtcException ex = new(trailerFaults, $"Duplicate faultcodes are reported for node {nodeId}");
                // Duplicates need at least two faults, so the list is not empty here and
                // GetFirstDuplicate finds a first group.
                var fault = GetFirstDuplicate(trailerFaults);
                errors.Add(new FaultException(nodeId, fault.Id, ex));
                Log.Error(ex);
                System.Collections.Generic.List<Tea2PlusTrailerFault> emptyList = [];
                return new TrailerFaultResults(emptyList, errors);
            }

            faults.AddRange(trailerFaults);
        }

        // Faults from all nodes are merged before sorting, so the order follows severity across
        // nodes, not node order.
        return new TrailerFaultResults(faults.OrderByDescending(x => x.DtcSeverity).ToList());
    }

    private static bool ContainsDuplicates(System.Collections.Generic.IEnumerable<Tea2PlusTrailerFault>? tea2PlusFaults)
    {
        if (tea2PlusFaults == null)
        {
            return false;
        }
        // Compares the fault count with the number of distinct Dtc values; for DTCs A, B, A that
        // is 3 against 2, so it returns true.
        return tea2PlusFaults.Count() != tea2PlusFaults.GroupBy(x => x.Dtc).Count();
    }

    /// <summary>
    /// Groups by Id and returns the first element of the first group, which is the first fault in
    /// the sequence; any exception from the grouping leaves the result null.
    /// </summary>
    private static Tea2PlusTrailerFault GetFirstDuplicate(System.Collections.Generic.IEnumerable<Tea2PlusTrailerFault> tea2PlusTrailerFaults)
    {
        Tea2PlusTrailerFault? result = null;
        try
        {
            result = tea2PlusTrailerFaults.GroupBy(x => x.Id).FirstOrDefault()
                .FirstOrDefault();
        }
        catch
        {
        }

        return result;
    }

    /// <summary>
    /// The errors list is discarded; a completed result with no faults is reported as null rather
    /// than an empty list.
    /// </summary>
    public override object? PopProgressItems()
    {
        TrailerFaultResults? result = GetResult(out var errors);
        return result != null && result.Count > 0 ? result.Cast<IFault>().ToList() : null;
    }

    #endregion
}
