/*
 * Clears stored fault codes on one or more Tea2 nodes over an APCI connection, and reports the
 * outcome and overall percentage for each node. The public command holds its settings (connection,
 * cloned nodes, optional fault id, priority) inside a private Executable, and an Executor wraps
 * that Executable. ExecuteAsync checks that a connection and at least one node are set, then hands
 * the executor a ProgressAdapter built from ProgressMapper. The Executable clears faults node by
 * node on a worker task. It turns each ApciException into that node's result error instead of
 * stopping, and logs the overall outcome once in its finally block.
 */
using System.Text;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using CommandFaultClearingProgress = Torronix.ApciPlus.Architecture.Commands.Fault.FaultClearingProgress;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2;

public class FaultClearing : ICommand
{
    private static readonly BothLogs log = new(new DoubleLog(typeof(FaultClearing)));

    public FaultClearing()
    {
        using (log.privateLog.Constructor())
        {
            Initialize(null);
        }
    }

    public FaultClearing(IConnection connection)
    {
        using (log.privateLog.Constructor())
        {
            Initialize(connection);
        }
    }

    /// <summary>
    /// Both constructors go through here so the Executable exists before Connection is assigned,
    /// because the Connection setter writes straight into it.
    /// </summary>
    private void Initialize(IConnection? connection)
    {
        executable = new Executable();
        // The executor receives the same Executable instance that the setters below write into.
        executor = new Executor<IFaultClearingResults, IList<INodeProgress>>(executable);
        Connection = connection;
    }

    /// <summary>
    /// Writes one API log line with the action, every configured node followed by "; ", and the
    /// fault id.
    /// </summary>
    void ApiLogStart(string action)
    {
        StringBuilder nodesSb = new StringBuilder();
        foreach (Tea2Node c in executable.Nodes)
        {
            nodesSb.Append(c.ToString());
            nodesSb.Append("; ");
        }
        BothLogs.TryLog(() => ApiLog.API("FaultClearing.{0}, Nodes: [{1}], FaultId: {2}", action, nodesSb, executable.faultId));
    }

    /// <summary>
    /// Executes the fault clearing operation asynchronously with progress reporting and cancellation support.
    /// </summary>
    /// <param name="progress">An optional progress reporter that provides updates on the operation's progress. May be null.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to request cancellation of the operation.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains the results of the fault clearing
    /// operation, including the status and details for each processed node.</returns>
    public Task<IFaultClearingResults> ExecuteAsync(IProgress<CommandFaultClearingProgress>? progress, CancellationToken cancellationToken)
    {
        // ExecuteAsync is not an async method, so a failure in ValidateCommand reaches the caller
        // directly rather than through the returned task; it is logged and rethrown unchanged.
        try
        {
            ValidateCommand();
            ApiLogStart("ExecuteAsync");
            var adapter = new ProgressAdapter<CommandFaultClearingProgress>(progress, ProgressMapper);
            return executor.RunAsync<Progress>(cancellationToken, adapter);
        }
        catch (Exception ex)
        {
            BothLogs.TryLog(() => ApiLog.API("FaultClearing.ExecuteAsync: Exception: {0}", ex));
            throw;
        }
    }

    public Task<IFaultClearingResults> ExecuteAsync(IProgress<CommandFaultClearingProgress>? progress)
    {
        return ExecuteAsync(progress, CancellationToken.None);
    }

    /// <summary>
    /// Both shorter overloads forward to the main one, one without cancellation and one without a
    /// progress reporter.
    /// </summary>
    public Task<IFaultClearingResults> ExecuteAsync(CancellationToken cancellationToken = default)
    {
        return ExecuteAsync(null, cancellationToken);
    }

    /// <summary>
    /// Converts a tuple with progress and node progress details into a FaultClearingProgress instance for UI or
    /// diagnostics reporting.
    /// </summary>
    /// <param name="touple">A tuple containing progress information in the first item and a collection of INodeProgress objects in the
    /// second item.</param>
    /// <returns>A FaultClearingProgress instance representing the combined progress and node status information.</returns>
    static CommandFaultClearingProgress ProgressMapper((Progress progress, object value) touple)
    {
        // The value is null for reports that carry no node list (the first 1% report and the
        // no-service 100% report), and the percentage falls back to 0 when no Progress is given.
        return new CommandFaultClearingProgress(touple.value as IList<INodeProgress> , touple.progress?.Percentage ?? 0);
    }

    public IConnection? Connection
    {
        get => executable.connection;
        set => executable.connection = value;
    }

    public IList<IDataSource> DataSources => executable.DataSources;

    public void SetNode(INode node)
    {
        SetNodes(new List<INode> { node });
    }

    /// <summary>
    /// The list is cleared first, so if a node that is not a Tea2Node turns up, the copies of the
    /// nodes before it stay set and the rest are dropped.
    /// </summary>
    public void SetNodes(IList<INode> nodes)
    {
        executable.Nodes.Clear();

        foreach (INode node in nodes)
        {
            AddCopy(node);
        }
    }

    public void SetFaultId(FaultId faultId)
    {
        executable.faultId = faultId;
    }

    /// <summary>
    /// Nodes are stored as clones, so later changes to the caller's node objects do not reach the
    /// command.
    /// </summary>
    void AddCopy(INode node)
    {
        if (node is Tea2Node tea2Node)
        {
            executable.Nodes.Add((Tea2Node)tea2Node.Clone());
        }
        else
        {
            throw log.Fatal(new ArgumentException("Node is not a Tea2Node."));
        }
    }

    [Obsolete("Filtering not supported")]
    public IFaultFilter? Filter { get => throw new NotSupportedException("Filtering not supported"); set => throw new NotSupportedException("Filtering not supported"); }

    /// <summary>
    /// Called at the start of ExecuteAsync; the empty-node check also means the run's per-node
    /// percentage division always has at least one node.
    /// </summary>
    void ValidateCommand()
    {
        if (executable.connection == null)
        {
            throw log.Fatal(new InvalidOperationException("Connection must not be null."));
        }

        if (executable.Nodes.Count == 0)
        {
            throw log.Fatal(new InvalidOperationException("No nodes set."));
        }
    }

    public int Priority
    {
        get => executable.Priority;
        set => executable.Priority = value;
    }

    #region Executable
    private sealed class Executable : IExecutable<IFaultClearingResults, IList<INodeProgress>>
    {
        internal readonly IList<IDataSource> DataSources = new List<IDataSource>();
        internal readonly List<Tea2Node> Nodes = new List<Tea2Node>();
        public int Priority;
        /// <summary>
        /// Ensure that this variable is set!
        /// </summary>
        private Executor<IFaultClearingResults, IList<INodeProgress>>? executor;

        internal IConnection? connection;
        internal FaultId? faultId = null;

        /// <summary>
        /// The whole run happens inside Task.Run; if the token is already cancelled before the
        /// delegate starts, the task ends cancelled without running it, and LogCompletion is not
        /// called.
        /// </summary>
        public Task<IFaultClearingResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)>? progress = default)
        {
            return Task.Run((Func<IFaultClearingResults>)(() =>
            {
                Exception? exception = null;
                FaultClearingResults? result = null;

                try
                {
                    // Progress is only reported when the supplied reporter is a ProgressAdapter of
                    // the command progress type; any other IProgress receives nothing.
                    ProgressAdapter<CommandFaultClearingProgress>? adapter = progress as ProgressAdapter<CommandFaultClearingProgress>;
                    // A 1% report with no node list is sent before any node is contacted.
                    adapter?.Report(new(new Progress(1), null!));
                    IApciService? apciService = Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection!);
                    List<FaultClearingResult> nodeResults = new List<FaultClearingResult>();

                    List<INodeProgress> nodeProgresses = new List<INodeProgress>();

                    // Initialize nodes progress as pending
                    int sharedProgressPercent = 0;
                    int completedNodesProgress = 0;
                    // With no APCI service for the connection, the run reports 100% and returns an
                    // empty result list, unless cancellation was already requested.
                    if (apciService == null)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        adapter?.Report(new(new Progress(100), default!)); 
                        return new FaultClearingResults(nodeResults);
                    }
                    // Timing comes from the connection's SAE J1587 settings when it has them,
                    // otherwise from the default J1587 timing.
                    SaeJ1587Settings? saeJ1587Settings = connection!.Settings.CommunicationSettings as SaeJ1587Settings;
                    ComProps comProps;
                    if (saeJ1587Settings != null)
                        comProps = saeJ1587Settings.TimingSettings.comProps;
                    else
                        comProps = SaeJ1587Timing.Default.comProps;

                    // Each node should account for equal percentage of progress. If there is only one node, then that node should be reported as 100 % complete at the end of progress.
                    int nodesCount = Nodes.Count;
                    // Integer division: with 3 nodes each finished node adds 33, giving reports of
                    // 33, 66 and 99; with 7 nodes the steps are 14 and end at 98.
                    sharedProgressPercent = 100 / nodesCount;

                    // Every node starts at 0% with no error, so the per-node list is complete from
                    // the first node report.
                    foreach (Tea2Node node in Nodes)
                    {
                        nodeProgresses.Add((INodeProgress)new FaultClearingProgress(node.Id, 0, null));
                    }

                    // Do clear fault code request for all nodes
                    foreach (Tea2Node node in Nodes)
                    {
                        // Cancellation is checked only between nodes; a clear request already sent
                        // to a node is not interrupted.
                        cancellationToken.ThrowIfCancellationRequested();

                        try
                        {
                            // Without a fault id the node gets ClearFaultCodes by its Mid; with
                            // one, a single-code clear is built from that id and the node's Id.
                            if (faultId != null)
                            {
                                // PID and SID faults use the plain single-code clear; every other
                                // fault type uses the extended clear.
                                if (faultId.Value.FaultType == FaultType.PID || faultId.Value.FaultType == FaultType.SID)
                                {
                                    Fault fault = new(faultId.Value, node.Id);
                                    apciService.ClearSingleFaultCode(node.Mid, fault.FaultCode, comProps);
                                }
                                else
                                {
                                    Fault fault = new(faultId.Value, node.Id);
                                    apciService.ClearSingleExtendedFaultCode(node.Mid, fault.FaultCode, comProps);
                                }
                            }
                            else
                            {
                                apciService.ClearFaultCodes(node.Mid, comProps);
                            }
                        }
                        catch (ApciException ae)
                        {
                            // Only an ApciException is kept as this node's error so the loop goes
                            // on; any other exception leaves the loop and fails the whole run
                            // through the outer catch.
                            exception = ae;
                        }

                        completedNodesProgress++;
                        nodeResults.Add(new(node.Id, exception));
                        // Single needs exactly one progress entry per node id, so two configured
                        // nodes with equal Id make it throw. The finished entry is removed and
                        // re-added at 100%, which moves it to the end of the list.
                        INodeProgress inp = nodeProgresses.Single(p => p.NodeId.Equals(node.Id));
                        nodeProgresses.Remove(inp);
                        nodeProgresses.Add((INodeProgress)new FaultClearingProgress(node.Id, 100, exception));

                        // Each report gets a fresh list of new progress objects, so later updates
                        // to nodeProgresses do not change a list a caller already received.
                        List<INodeProgress> npList = new List<INodeProgress>();
                        foreach (INodeProgress node2 in nodeProgresses)
                        {
                            npList.Add((INodeProgress)new FaultClearingProgress((Tea2NodeId)node2.NodeId, node2.ProgressPercentage, node2.Error));
                        }

                        adapter?.Report(new(new Progress(sharedProgressPercent * completedNodesProgress), npList!));
                        // Reset so that one node's ApciException is not recorded against the next
                        // node.
                        exception = null;
                    }

                    cancellationToken.ThrowIfCancellationRequested();

                    // With 3 nodes the loop ends at 99, so an extra 100% report is sent here; with
                    // 1, 2, 4 or 5 nodes the last loop report is already 100 and this is skipped.
                    // This report passes nodeProgresses itself rather than a copy.
                    if (sharedProgressPercent * completedNodesProgress != 100)
                    {
                        // Report progress to pass 100% over in cases where sharedNodesProgress doesn't divide 100.
                        adapter?.Report(new(new Progress(100), nodeProgresses));
                    }

                    result = new FaultClearingResults(nodeResults);

                    return result;
                }
                catch (Exception ex)
                {
                    // Kept so the finally block logs the failure before the exception leaves the
                    // task.
                    exception = ex;
                    throw;
                }
                finally
                {
                    // Runs on success, failure and cancellation. The cancelled flag is read here,
                    // so a token signalled after the last check still logs as cancelled even
                    // though results were produced.
                    LogCompletion(cancellationToken.IsCancellationRequested, exception, result);
                }
            }), cancellationToken);
        }

        /// <summary>
        /// Only log the completion of the overall task.
        /// Invoked by the Executor when the task is completed.
        /// </summary>
        public void LogCompletion(bool isCancelled, Exception? exception, IFaultClearingResults? faultClearingResults)
        {
            // Cancellation takes precedence over an error, and an error over a result. Any
            // exception from logging is swallowed so it cannot replace the run's own outcome.
            try
            {
                if (isCancelled)
                {
                    BothLogs.TryLog(() => ApiLog.API("FaultClearing.Completion: Cancelled"));
                }

                else if (exception != null)
                {
                    BothLogs.TryLog(() => ApiLog.API("FaultClearing.Completion: Error: {0}", exception));
                }

                else if (faultClearingResults != null)
                {
                    BothLogs.TryLog(() => ApiLog.API("FaultClearing.Completion: Result: {0} OK", faultClearingResults.Count));
                }
            }
            catch { }
        }

        /// <summary>
        /// Required that Executor is set, which is done in the Initialize-method.
        /// </summary>
        public Executor<IFaultClearingResults, IList<INodeProgress>> Executor
        {
            set => executor = value;
        }

        public void ApiLogResult(string action, bool cancelled, Exception? exception, IFaultClearingResults? results)
        {
            // Picks one message in the same order as LogCompletion: cancelled, then exception,
            // then result count, otherwise a generic ended line.
            string logtext = "FaultClearing ended.";
            if (cancelled)
                logtext = string.Format("FaultClearing.{0} was cancelled.", action);
            else if (exception != null)
                logtext = string.Format("FaultClearing.{0} threw exception {1}", action, exception.ToString());
            else if (results != null)
                logtext = string.Format("FaultClearing.{0} cleared {1} nodes.", action, results.Count);
            BothLogs.TryLog(() => ApiLog.API(logtext));
        }
    }

    private static readonly BothLogs ApiLog = new(new DoubleLog("API"));
    private Executable executable;
    private Executor<IFaultClearingResults, IList<INodeProgress>> executor;

    #endregion

}
