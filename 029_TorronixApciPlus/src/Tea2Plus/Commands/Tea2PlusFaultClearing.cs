/*
 * Runs DTC clearing on exactly one node over a diagnostic connection as a command. The caller sets
 * a connection, one Tea2PlusNode, a DtcFilter or DoidFilter, data sources and flags, and all of
 * these are stored in the private Executable. ExecuteAsync validates them and logs the request
 * before starting the Executor. For a DoidFilter, validation also resolves a DTC dictionary
 * through the failure-component data source. On a thread-pool task the Executable reserves the
 * connection's session coordinator, gets the ISO 14229 layer, and builds and drives a
 * FaultClearingTask. It then logs completion and always unreserves once the reservation succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using IDataSource = Torronix.ApciPlus.Architecture.IDataSource;
using Task = System.Threading.Tasks.Task;
using Torronix.ApciPlus.Architecture.Commands;

namespace Torronix.ApciPlus.Tea2Plus.Commands;

public class Tea2PlusFaultClearing : ICommand
{
    private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusFaultClearing)));
    private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));

    private Executable executable;

    private Executor<IFaultClearingResults, IList<INodeProgress>> executor;

    public Tea2PlusFaultClearing()
    {
        using var _ = log.privateLog.Constructor();
        // Both constructors share Init. A null connection is accepted here, but ValidateCommand
        // rejects it when the command runs.
        Init(null);
    }

    public Tea2PlusFaultClearing(IConnection connection)
    {
        using var _ = log.privateLog.Constructor();
        Init(connection);
    }

    private void Init(IConnection connection)
    {
        this.executable = new Executable(this);
        this.executor = new Executor<IFaultClearingResults, IList<INodeProgress>>(this.executable);
        // Assigned after the executable exists, because the Connection setter writes into it.
        this.Connection = connection;
    }

    public Task<IFaultClearingResults> ExecuteAsync(IProgress<FaultClearingProgress> progress,
        CancellationToken cancellationToken)
    {
        // Both builders exist only to format the API log line.
        StringBuilder nodesSb;
        StringBuilder sb;
        try
        {
            this.ValidateCommand();

            sb = new StringBuilder();
            // Each description is followed by "; ". For example, two sources A and B give "A; B;
            // ".
            foreach (var d in this.DataSources)
            {
                sb.Append(d.GetDescription());
                sb.Append("; ");
            }

            nodesSb = new StringBuilder();
            // Node is non-null at this point because ValidateCommand has already checked it.
            nodesSb.Append(this.executable.Node.ToString());
            nodesSb.Append("; ");

            var progressAdapter = new ProgressAdapter<FaultClearingProgress>(progress, ProgressMapper);

            BothLogs.TryLog(() =>
                APILog.API(
                    $"Tea2PlusFaultClearing.ExecuteAsync: Filter:{this.executable.Filter}, Nodes:[{nodesSb}], DataSources:[{sb}], EcuAwakeDetectAfterReset:{this.EcuAwakeDetectAfterReset}"));

            // Validation and logging run synchronously. Their exceptions reach the caller directly
            // after being logged by the catch.
            return this.executor.RunAsync<Progress>(cancellationToken, progressAdapter);
        }
        catch (Exception e)
        {
            BothLogs.TryLog(() => APILog.API($"Tea2PlusFaultClearing.ExecuteAsync: Exception:{e}"));
            throw;
        }
    }

    public Task<IFaultClearingResults> ExecuteAsync(IProgress<FaultClearingProgress> progress)
    {
        return this.ExecuteAsync(progress, CancellationToken.None);
    }

    public Task<IFaultClearingResults> ExecuteAsync(CancellationToken cancellationToken = default)
    {
        return this.ExecuteAsync(null, cancellationToken);
    }

    private static FaultClearingProgress ProgressMapper((Progress, object) touple)
    {
        // Through the `as` cast, deviceProgress is null whenever the second element is not an
        // IList<INodeProgress>.
        var deviceProgress = touple.Item2 as IList<INodeProgress>;
        var progress = touple.Item1;
        return new FaultClearingProgress(deviceProgress, progress.Percentage);
    }

    private sealed class Executable : IExecutable<IFaultClearingResults, IList<INodeProgress>>
    {
        internal IConnection connection;

        private readonly object request;
        private Executor<IFaultClearingResults, IList<INodeProgress>> executor;
        internal bool skipControlDtcAndReset;
        internal bool ecuAwakeDetectAfterReset;
        /// <summary>
        /// Defaults to a DtcFilter, so the DtcFilter branch in ExecuteAsync is taken unless Filter
        /// is set to a DoidFilter.
        /// </summary>
        internal IFaultFilter Filter = (new DtcFilter(new Dtc(0xffffffu)));

        /// <summary>
        /// Filled by ValidateCommand only when the filter is a DoidFilter. ExecuteAsync uses the
        /// first entry's value. If the dictionary is empty, First throws InvalidOperationException,
        /// which is logged as an error and rethrown.
        /// </summary>
        internal IDictionary<byte, Dtc> DtcDictionary = new Dictionary<byte, Dtc>();

        internal readonly IList<IDataSource> DataSources
            = new List<IDataSource>();
            
        public Executable(object request)
        {
            this.request = request;
        }

        public Executor<IFaultClearingResults, IList<INodeProgress>> Executor
        {
            set => this.executor = value;
        }

        private void UnreserveConnection()
        {
            // Must be called with the same request object and connection used by
            // ReserveConnection, so the coordinator releases the matching reservation.
            Tea2PlusContext.SessionManager.SessionCoordinators[this.connection].Unreserve(this.request);
        }

        private void ReserveConnection()
        {
            Tea2PlusContext.SessionManager.SessionCoordinators[this.connection].Reserve(this.request);
        }

        public Task<IFaultClearingResults> ExecuteAsync<T>(CancellationToken cancellationToken,
            System.IProgress<(T, object)>? progress = null)
        {
            return Task.Run(() =>
            {
                // Called before the try. If the reservation throws, neither the finally block, the
                // completion log nor UnreserveConnection runs.
                ReserveConnection();
                IFaultClearingResults result = null;
                Exception exception = null;

                try
                {
                    // If this is null, the exception thrown below still passes through the finally
                    // block, which unreserves the connection.
                    var iso14229 = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(this.connection);

                    if (iso14229 == null)
                    {
                        throw new InvalidOperationException("Failed to get ISO14229 application layer for connection.");
                    }

                    FaultClearingTask task;
                    // A DtcFilter supplies its own Dtc. Otherwise the filter is a DoidFilter, and
                    // the Dtc comes from the dictionary that ValidateCommand resolved.
                    if (this.Filter is DtcFilter dtcFilter)
                    {
                        task = new FaultClearingTask(iso14229,
                            ConnectionToAddress<TesterAddress>.Instance.Get(this.connection), this.Node,
                            dtcFilter.Dtc, this.skipControlDtcAndReset, this.ecuAwakeDetectAfterReset, this.Priority);
                    }
                    else
                    {
                        task = new FaultClearingTask(iso14229,
                            ConnectionToAddress<TesterAddress>.Instance.Get(this.connection), this.Node,
                            DtcDictionary.First().Value, this.skipControlDtcAndReset, this.ecuAwakeDetectAfterReset, this.Priority);
                    }

                    // Hands the executor's Monitor to the task before it is driven.
                    task.TimeMonitor = this.executor.Monitor;

                    using (var t =
                        new TaskDriver<FaultClearingProgress>(task, cancellationToken, progress as ProgressAdapter<FaultClearingProgress>))
                    {
                        t.Execute();
                        result = task.GetResult();
                    }

                    return result;
                }
                catch (Exception e)
                {
                    exception = e;
                    throw;
                }
                finally
                {
                    // Logging comes first. Because LogCompletion swallows its own exceptions,
                    // UnreserveConnection still runs after it on every path.
                    LogCompletion(cancellationToken.IsCancellationRequested, exception, result);
                    UnreserveConnection();
                }
            }, cancellationToken);
        }

        private void LogCompletion(bool isCancelled, Exception exception, IFaultClearingResults result)
        {
            try
            {
                if (isCancelled)
                {
                    BothLogs.TryLog(() => APILog.API("Tea2PlusFaultClearing.Completion: Cancelled"));
                }
                else if (exception != null)
                {
                    BothLogs.TryLog(() => APILog.API("Tea2PlusFaultClearing.Completion: Error: {0}", exception.Message));
                }
                else if (result != null)
                {
                    BothLogs.TryLog(() => APILog.API("Tea2PlusFaultClearing.Completion: Result:{0} faults", result.Count));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the first data source implementing IFailureComponentDataSource, or null when
        /// there is none.
        /// </summary>
        public IFailureComponentDataSource FailureComponentDataSource =>
            (IFailureComponentDataSource) this.DataSources.FirstOrDefault(d => d is IFailureComponentDataSource);

        public int Priority { get; set; }
        public Tea2PlusNode Node { get; set; }
    }

    public IConnection Connection
    {
        get => this.executable.connection;
        set => this.executable.connection = value;
    }

    public IList<IDataSource> DataSources => this.executable.DataSources;
    public IFailureComponentDataSource FailureComponentDataSource => this.executable.FailureComponentDataSource;

    public int Priority { get => this.executable.Priority; set => this.executable.Priority = value; }

    /// <summary>
    /// Replaces any previously set node, because the command holds only one.
    /// </summary>
    public void SetNode(INode node)
    {
        this.AddCopy(node);
    }

    public void SetNodes(IList<INode> nodes)
    {
        // Always throws. Only single-node use through SetNode is supported.
        throw new InvalidOperationException("Only 1 node in the command accepted.");
    }

    /// <summary>
    /// Stores the given node object itself. Any node that is not a Tea2PlusNode is rejected.
    /// </summary>
    private void AddCopy(INode node)
    {
        if (node is Tea2PlusNode tea2PlusNode)
        {
            this.executable.Node = tea2PlusNode;
        }
        else
        {
            throw log.Fatal(new ArgumentException("Node is not Tea2PlusNode"));
        }
    }

    public IFaultFilter Filter
    {
        get => this.executable.Filter; 
        // Null throws ArgumentNullException, and any type other than DtcFilter or DoidFilter
        // throws ArgumentException. log.Fatal returns the exception, which is then thrown here.
        set => this.executable.Filter = value switch
        {
            null => throw log.Fatal(new ArgumentNullException(nameof(this.executable.Filter))),
            DtcFilter f => f,
            DoidFilter f => f,
            _ => throw log.Fatal(new ArgumentException("Filter is not DtcFilter or DoidFilter.")),
        };
    }

    public bool SkipControlDtcAndReset { get => this.executable.skipControlDtcAndReset; set => this.executable.skipControlDtcAndReset = value; }

    public bool EcuAwakeDetectAfterReset
    {
        get => this.executable.ecuAwakeDetectAfterReset;
        set => this.executable.ecuAwakeDetectAfterReset = value;
    }

    private void ValidateCommand()
    {
        if (this.executable.connection == null)
        {
            throw log.Fatal(new InvalidOperationException("Connection must not be null."));
        }

        if (this.executable.Node == null)
        {
            throw log.Fatal(new ArgumentException("Node must not be null."));
        }

        // Besides checking, this block fills DtcDictionary from the current data source and node.
        // ExecuteAsync therefore depends on validation running first, and each run rebuilds the
        // dictionary.
        if (this.executable.Filter is DoidFilter)
        {
            if (this.FailureComponentDataSource == null)
            {
                throw log.Fatal(new ArgumentException("Datasource must not be null when using Doidfilter."));
            }

            if (this.executable.Node.NodeName == null)
            {
                throw log.Fatal(new InvalidOperationException("Node name required when using DOID filter."));
            }

            // Here an empty string is rejected as well as null, whereas NodeName above is only
            // checked for null.
            if (string.IsNullOrEmpty(executable.Node.MswPartnumber))
            {
                throw log.Fatal(new InvalidOperationException("MSW required when using DOID filter."));
            }

            this.executable.DtcDictionary = this.FailureComponentDataSource.GetFailureComponentDictionary(
                (DoidFilter) this.executable.Filter, new List<Tea2PlusNode>() {this.executable.Node});
        }
    }
}
