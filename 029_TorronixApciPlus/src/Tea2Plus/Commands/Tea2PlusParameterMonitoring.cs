using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus.Commands;

/// <summary>
/// Parameter Monitoring
/// </summary>
public class Tea2PlusParameterMonitoring : IMonitorable, IFingerprintable, ICommand
{
    /// <summary>
    /// Instantiate a new ParameterMonitoringCommand
    /// </summary>
    public Tea2PlusParameterMonitoring()
    {
        using (log.privateLog.Constructor())
        {
            this.Init(null);
        }
    }

    /// <summary>
    /// Instantiate a new ParameterMonitoringCommand
    /// </summary>
    /// <param name="connection">connection</param>
    public Tea2PlusParameterMonitoring(IConnection connection)
    {
        using (log.privateLog.Constructor())
        {
            this.Init(connection);
        }
    }

    /// <summary>
    /// Gets or sets specific timing parameters to use when reading parameters.
    /// </summary>
    public TimingParameters? SpecificTimingForRead
    {
        get { return executable.SpecificTimingForRead; }
        set { executable.SpecificTimingForRead = value; }
    }

    private void Init(IConnection connection)
    {
        // The executable is created before the connection is assigned because Connection stores
        // its value on the executable; the executor wraps this same executable, so replacing one
        // without the other splits the state that Stop, Monitor and the properties read.
        executable = new Executable();
        executor = new(executable);
        this.Connection = connection;
    }

    /// <summary>
    /// Executes the monitoring with progress reporting and cancellation support.
    /// </summary>
    /// <remarks>
    /// The parameter monitoring task is designed to return a single final completion result when it completes.
    /// Using this trough interface will only return an exception if the monitoring aborts . In all other cases the returned 
    /// IParameterMonitoringResults will contain result values, which indicates how the monitoring completed.
    /// </remarks>
    /// <param name="progress">An <see cref="IProgress{T}"/> instance that receives progress updates.
    /// The progress callback is invoked with a <see cref="MonitoringProgress"/> object containing
    /// the polled samples as an <see cref="System.Collections.Generic.IReadOnlyList{T}"/> and
    /// the percentage completion (-1 for indeterminate progress).
    /// Use the Monitor property to get the actual time it took to complete the command.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken"/> to monitor for cancellation requests.
    /// This allows calling code to cancel the parameter monitoring operation gracefully.</param>
    /// <returns>A <see cref="Task"/> containing the monitoring result upon completion.
    /// </returns>
    /// <exception cref="OperationCanceledException">Thrown when the operation is cancelled via the cancellation token.</exception> 
    public Task<IParameterMonitoringResult> ExecuteAsync(
        IProgress<MonitoringProgress>? progress, 
        CancellationToken cancellationToken)
    {
        try
        {
            ValidateCommand();
            this.LogInputsToApiLog("Tea2PlusParameterMonitoring.ExecuteAsync");
            var adapter = new ProgressAdapter<MonitoringProgress>(progress, ProgressMapper);
            // Validation and input logging happen synchronously here, so a missing connection,
            // node, binding or security source throws from this call and the task is never
            // started.
            return executor.RunAsync(cancellationToken, adapter);
        }
        catch (Exception ex)
        {
            // The exception is logged and rethrown unchanged, so callers see the validation
            // exception type and the original stack.
            BothLogs.TryLog(() => APILog.API("Tea2PlusParameterMonitoring.ExecuteAsync: Exception:{0}", ex));
            throw;
        }
    }

    /// <summary>
    /// Executes the monitoring with progress reporting but without cancellation support.
    /// </summary>
    /// <remarks>
    /// The parameter monitoring task is designed to return a single final completion result when it completes.
    /// Using this trough interface will only return an exception if the monitoring aborts . In all other cases the returned 
    /// IParameterMonitoringResults will contain result values, which indicates how the monitoring completed.
    /// </remarks>
    /// <param name="progress">An <see cref="IProgress{T}"/> instance that receives progress updates.
    /// The progress callback is invoked with a <see cref="MonitoringProgress"/> object containing
    /// the polled samples as an <see cref="System.Collections.Generic.IReadOnlyList{T}"/> and
    /// the percentage completion (-1 for indeterminate progress).
    /// Use the Monitor property to get the actual time it took to complete the command.</param>
    /// <returns>A <see cref="Task"/> containing the monitoring result upon completion.
    /// </returns>
    public Task<IParameterMonitoringResult> ExecuteAsync(IProgress<MonitoringProgress>? progress)
    {
        return this.ExecuteAsync(progress, default(CancellationToken));
    }

    /// <summary>
    /// Executes the monitoring with cancellation support but without progress reporting.
    /// </summary>
    /// <remarks>
    /// The parameter monitoring task is designed to return a single final completion result when it completes.
    /// Using this trough interface will only return an exception if the monitoring aborts . In all other cases the returned 
    /// IParameterMonitoringResults will contain result values, which indicates how the monitoring completed.
    /// </remarks>
    /// <param name="cancellationToken">A <see cref="CancellationToken"/> to monitor for cancellation requests.
    /// This allows calling code to cancel the parameter monitoring operation gracefully.</param>
    /// <returns>A <see cref="Task"/> containing the monitoring result upon completion.
    /// </returns>
    /// <exception cref="OperationCanceledException">Thrown when the operation is cancelled via the cancellation token.</exception> 
    public Task<IParameterMonitoringResult> ExecuteAsync(CancellationToken cancellationToken)
    {
        return this.ExecuteAsync(null, cancellationToken);
    }

    /// <summary>
    /// Executes the monitoring without cancellation or progress reporting support.
    /// </summary>
    /// <remarks>
    /// The parameter monitoring task is designed to return a single final completion result when it completes.
    /// Using this trough interface will only return an exception if the monitoring aborts . In all other cases the returned 
    /// IParameterMonitoringResults will contain result values, which indicates how the monitoring completed.
    /// </remarks>
    /// <returns>A <see cref="Task"/> containing the monitoring result upon completion.
    /// </returns>
    public Task<IParameterMonitoringResult> ExecuteAsync()
    {
        return this.ExecuteAsync(null, default(CancellationToken));
    }

    private static MonitoringProgress ProgressMapper((Progress progress, object data) tuple)
    {
        // When the progress data is not a Dictionary of parameter samples, the "as" cast yields
        // null and the sample list in the progress report is null rather than an exception.
        return new MonitoringProgress(
            tuple.data as Dictionary<IParameter, MonitorSample>,
            tuple.progress.Percentage);
    }

    private void LogInputsToApiLog(string callingMethod)
    {
        BothLogs.TryLog(() => APILog.API(callingMethod + ": "));
        BothLogs.TryLog(() => APILog.API("        SpecificTimingForRead:"));
        // Timing values are logged only when specific timing is set; otherwise "none" is logged so
        // the entry still shows that default timing applies.
        if (!executable.SpecificTimingForRead.HasValue)
        {
            BothLogs.TryLog(() => APILog.API("            none"));
        }
        else
        {
            BothLogs.TryLog(() => APILog.API("            P2Client:{0}", this.executable.SpecificTimingForRead.Value.P2Client));
            BothLogs.TryLog(() => APILog.API("            P2ClientExt:{0}", this.executable.SpecificTimingForRead.Value.P2ClientExt));
            BothLogs.TryLog(() => APILog.API("            P2Server:{0}", this.executable.SpecificTimingForRead.Value.P2Server));
            BothLogs.TryLog(() => APILog.API("            P2ServerExt:{0}", this.executable.SpecificTimingForRead.Value.P2ServerExt));
            BothLogs.TryLog(() => APILog.API("            P3CanFunctional:{0}", this.executable.SpecificTimingForRead.Value.P3CanFunctional));
            BothLogs.TryLog(() => APILog.API("            P3CanPhysical:{0}", this.executable.SpecificTimingForRead.Value.P3CanPhysical));
            BothLogs.TryLog(() => APILog.API("            Retries:{0}", this.executable.SpecificTimingForRead.Value.Retries));
            BothLogs.TryLog(() => APILog.API("            S3Client:{0}", this.executable.SpecificTimingForRead.Value.S3Client));
            BothLogs.TryLog(() => APILog.API("            Nrc78Timeout:{0}", this.executable.SpecificTimingForRead.Value.Nrc78Timeout));
        }

        BothLogs.TryLog(() => APILog.API("        Fingerprint: {0}", ApiLogger.MaybeNull(this.Fingerprint)));
        BothLogs.TryLog(() => APILog.API("        Connection: {0}", ApiLogger.MaybeNull(this.Connection)));
        // The security source line is skipped entirely when none is set, since GetDescription
        // cannot be called on null.
        if (this.SecuritySource != null)
        {
            BothLogs.TryLog(() => APILog.API("        Security source: {0}", ApiLogger.MaybeNull(this.SecuritySource.GetDescription())));
        }
     
        // Node is checked for null in ValidateCommand, which always runs first, so ToString here
        // does not see a null node.
        BothLogs.TryLog(() => APILog.API("        Node: {0}", this.Node.ToString()));
        BothLogs.TryLog(() => APILog.API("        Parameter(s):"));
        foreach (var parameter in this.Parameters)
        {
            BothLogs.TryLog(() => APILog.API("            Code: {0}", parameter.Id.Code));
        }
        BothLogs.TryLog(() => APILog.API("        Monitoring interval: {0}ms", this.MonitoringInterval));
        BothLogs.TryLog(() => APILog.API("        Always report progress: {0}", this.AlwaysReportProgress));
        BothLogs.TryLog(() => APILog.API("        Report complete history on completion: {0}", this.ReportCompleteHistoryOnCompletion));
    }

    private void ValidateCommand()
    {
        if (this.Connection == null)
        {
            throw log.Fatal(new InvalidOperationException("Connection must not be null."));
        }

        if (this.Node == null)
        {
            throw log.Fatal(new InvalidOperationException("Node must not be null."));
        }

        // Starts true and becomes false as soon as any parameter's address or DID binding needs an
        // access level above zero; only then is a security source required.
        var noAddressOrDidInvolved = true;
        foreach (var p in this.Parameters)
        {
            // Parameters that are not Tea2PlusParameter are not checked for definition, binding or
            // security needs.
            if (p is Tea2PlusParameter h)
            {
                // Both the definition and the binding are needed because the access levels checked
                // below come from the binding.
                if (!h.HasDefinition || h.ParameterBinding == null)
                {
                    throw log.Fatal(new InvalidOperationException("Monitoring requires both Parameter Definition and Binding."));
                }

                var address = h.ParameterBinding.GetAddressBinding();
                if (address != null)
                {
                    if (address.AccessLevel > 0)
                    {
                        noAddressOrDidInvolved = false;
                    }
                }

                var did = h.ParameterBinding.GetDIDBinding();
                if (did != null)
                {
                    if (did.ReadAccessLevel > 0)
                    {
                        noAddressOrDidInvolved = false;
                    }
                }
            }
        }

        // A command whose parameters all read at access level 0 may run without a security source.
        if (!noAddressOrDidInvolved && this.SecuritySource == null)
        {
            throw log.Fatal(new InvalidOperationException("Monitoring requires a SecuritySource for one or more of the parameters being monitored."));
        }
    }

    /// <summary>
    /// Stops the monitoring
    /// </summary>
    public void Stop()
    {
        executable.Stop();
        BothLogs.TryLog(() => APILog.API("Tea2PlusParameterMonitoring.Stop"));
    }

    /// <summary>
    /// Gets or sets the connection
    /// </summary>
    public IConnection? Connection
    {
        get { return this.executable.Connection; }
        set { this.executable.Connection = value; }
    }

    /// <summary>
    /// Gets or sets the security source
    /// </summary>
    public ISecuritySource? SecuritySource
    {
        get { return this.executable.SecuritySource; }
        set { this.executable.SecuritySource = value; }
    }

    /// <summary>
    /// Gets or sets the parameters
    /// </summary>
    public List<IParameter> Parameters
    {
        get { return this.executable.parameters; }
        set { this.executable.parameters = value; }
    }

    /// <summary>
    /// Gets or sets the monitoring interval in milliseconds.
    /// Basically defines how often monitoring cycle, which is querying all defined parameters.
    /// </summary>
    public uint MonitoringInterval
    {
        get { return this.executable.MonitoringInterval; }
        set { this.executable.MonitoringInterval = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether monitoring should always report progress.
    /// If <see cref="AlwaysReportProgress"/> property is set to false, then the progress will be reported when values change.
    /// The default value is false.
    /// The dictionary of Parameter keys and MonitorSample values will only contain entries which have updated on first iteration.
    /// The dictionary provided in each DictionaryProgress will always contain all defined parameters.
    /// The value of MonitorSample will be the latest value for that parameter.
    /// </summary>
    public bool AlwaysReportProgress
    {
        get { return this.executable.alwaysReportProgress; }
        set { this.executable.alwaysReportProgress = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to report complete history on completion.
    /// If <see cref="ReportCompleteHistoryOnCompletion"/> is set to false, then only the latest value for each parameter will be reported.
    /// </summary>
    public bool ReportCompleteHistoryOnCompletion
    {
        get { return this.executable.reportCompleteHistoryOnCompletion; }
        set { this.executable.reportCompleteHistoryOnCompletion = value; }
    }

    /// <summary>
    /// Gets or sets the node
    /// </summary>
    public INode? Node
    {
        get { return this.executable.Node; }
        set { this.executable.Node = value; }
    }

    /// <summary>
    /// Returns the current history for each parameter.
    /// </summary>
    /// <returns>
    /// A read-only collection of parameter history's upon monitoring.
    /// </returns>
    public ReadOnlyCollection<ParameterHistory> GetCurrentParametersHistories()
    {
        // The cast holds as long as histories keeps the List instance created in Executable;
        // assigning another IList implementation would make this throw.
        return ((List<ParameterHistory>)executable.histories).AsReadOnly();
    }

    /// <summary>
    /// Gets or sets the monitoring priority (lower value means higher priority) for this monitoring 
    /// task, as compared to other monitoring tasks. The values range from 0 (highest priority) to
    /// 10 (lowest priority), and the master is executing the command with the highest priority first.
    /// If several commands have the same highest priority, these commands are alternating when
    /// accessing the interface.
    /// <para>Default is 0.</para>
    /// </summary>
    public int Priority
    {
        get { return executable.Priority; }
        set { executable.Priority = value; }
    }

    /// <summary>
    /// Gets a TimeMonitor object that measures the time during execution
    /// </summary>
    public TimeMonitor Monitor => this.executor.Monitor;

    /// <summary>
    /// Gets or sets the fingerprint
    /// </summary>
    IFingerprint? IFingerprintable.Fingerprint
    {
        get { return this.Fingerprint; }
        // Only the Tea2Plus Fingerprint type is accepted through the interface; any other type,
        // and also null, throws because the "as" result is null in both cases.
        set { this.Fingerprint = value as Fingerprint ?? throw log.Fatal(new ArgumentException("Tea2Plus.Fingerprint expected.")); }
    }

    /// <summary>
    /// Gets or sets the fingerprint
    /// </summary>
    public Fingerprint? Fingerprint
    {
        get { return this.executable.Fingerprint; }
        set { this.executable.Fingerprint = value; }
    }

    internal static readonly BothLogs APILog = new(new DoubleLog("API"));

    private static readonly BothLogs log = new (new DoubleLog(typeof(Tea2PlusParameterMonitoring)));

    internal Executable executable;

    private Executor<IParameterMonitoringResult, Dictionary<IParameter, MonitorSample>> executor;

    internal class Executable : IExecutable<IParameterMonitoringResult, Dictionary<IParameter, MonitorSample>>
    {
        internal Executor<IParameterMonitoringResult, Dictionary<IParameter, MonitorSample>> executor;

        /// <summary>
        /// Signalled once the monitoring task exists; Stop waits on it so that Task is not used
        /// before ExecuteAsync has created it.
        /// </summary>
        internal ManualResetEvent taskCreated = new(false);

        internal uint MonitoringInterval;
        internal IConnection? Connection;
        internal ISecuritySource? SecuritySource;
        internal List<IParameter> parameters = new();
        /// <summary>
        /// Histories start from a fresh list on every run, so each run holds one history per
        /// parameter.
        /// </summary>
        internal IList<ParameterHistory> histories = new List<ParameterHistory>();
        /// <summary>
        /// Stop waits at most this long, 1000 ms, for the task to be created before throwing.
        /// </summary>
        internal int WaitForCreationTimeoutMs = 1000;
        public bool alwaysReportProgress;
        /// <summary>
        /// Full history is reported on completion unless a caller turns this off.
        /// </summary>
        public bool reportCompleteHistoryOnCompletion = true;

        public ParameterMonitoringTask? Task { get; set; }

        internal Fingerprint? Fingerprint { get; set; }

        public Task<IParameterMonitoringResult?> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object?)>? progress = null)
        {
            return System.Threading.Tasks.Task.Run<IParameterMonitoringResult?>(() =>
            {
                IParameterMonitoringResult? results = null;
                Exception? ex = null;
                try
                {
                    // Checked before any histories are added or the task is created, so a token
                    // cancelled in advance leaves no side effects.
                    cancellationToken.ThrowIfCancellationRequested();

                    // Create/wrap histories for parameters.
                    histories = new List<ParameterHistory>();
                    foreach (var parameter in this.parameters)
                    {
                        histories.Add(new ParameterHistory(parameter, alwaysReportProgress, reportCompleteHistoryOnCompletion));
                    }

                    IDiagnosticServices? clientServices = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(this.Connection);
                    this.Task = new ParameterMonitoringTask(
                        clientServices,
                        ConnectionToAddress<TesterAddress>.Instance.Get(this.Connection),
                        this.histories,
                        this.Node,
                        this.SecuritySource,
                        this.Fingerprint,
                        this.MonitoringInterval,
                        this.SpecificTimingForRead,
                        this.Priority)
                    {
                        TimeMonitor = executor.Monitor
                    };

                    // Set only after Task is assigned, so Stop never observes a null Task once the
                    // wait succeeds.
                    taskCreated.Set();

                    // The progress is passed on only when it is a ProgressAdapter of
                    // MonitoringProgress; any other progress object becomes null and no progress
                    // is reported.
                    using (var driver = new TaskDriver<MonitoringProgress>(this.Task, cancellationToken, progress as ProgressAdapter<MonitoringProgress>))
                    {
                        driver.Execute();
                        results = this.Task.GetResult();
                    }
                    return results;
                }
                catch (Exception e)
                {
                    // The exception is captured for the completion log and then rethrown
                    // unchanged.
                    ex = e;
                    throw;
                }
                finally
                {
                    // Runs on success, failure and cancellation alike; cancellation is logged in
                    // preference to an exception when both apply.
                    this.LogCompletion(cancellationToken.IsCancellationRequested, ex, results);
                }
            }, cancellationToken);
        }

        private void LogCompletion(bool isCancelled, Exception? exception, IParameterMonitoringResult? results)
        {
            // Completion logging must never replace the command's own result or exception, so
            // every failure here is swallowed.
            try
            {
                if (isCancelled)
                {
                    BothLogs.TryLog(() => Tea2PlusParameterMonitoring.APILog.API("Tea2PlusParameterMonitoring.Completion: Cancelled"));
                    return;
                }
                if (exception != null)
                {
                    BothLogs.TryLog(() => Tea2PlusParameterMonitoring.APILog.API("Tea2PlusParameterMonitoring.Completion: Result: Exception: {0} ", exception.Message));
                    return;
                }
                if (results != null)
                {
                    // Only ParameterMonitoringResult exposes a count; other result types are
                    // logged as 0 parameters.
                    var n = results is ParameterMonitoringResult r ? r.Count : 0;
                    BothLogs.TryLog(() => Tea2PlusParameterMonitoring.APILog.API("Tea2PlusParameterMonitoring.Completion: Result:{0} Logged Parameters", n));
                    return;
                }
            }
            catch
            {
                // ignore
            }
        }

        public void Stop()
        {
            // If the task is not created within the timeout, for example because ExecuteAsync was
            // never called, Stop throws instead of waiting indefinitely.
            if (!taskCreated.WaitOne(WaitForCreationTimeoutMs, false))
            {
                throw log.Error(new InvalidOperationException("Stop must not be called before ExecuteAsync."));
            }
            this.Task!.Stop();
        }

        public Executor<IParameterMonitoringResult, Dictionary<IParameter, MonitorSample>> Executor
        {
            set { this.executor = value; }
        }

        public int Priority { get; set; }
        public INode? Node { get; set; }
        public TimingParameters? SpecificTimingForRead { get; set; }
    }
}
