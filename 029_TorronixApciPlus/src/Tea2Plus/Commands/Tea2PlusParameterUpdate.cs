/*
 * Collects parameters per node, validates them, then runs a sequential parameter update on a
 * background thread. The public class keeps no settings of its own: every property forwards to a
 * private Executable, and an Executor runs that Executable. When it runs, Executable reserves the
 * connection's session coordinator, builds a SequentialParameterUpdateTask from the gathered
 * settings and drives it to a result. Whether the run succeeds, fails or is cancelled, it then
 * logs the outcome and releases the reservation. Task progress is mapped to
 * ParameterUpdateProgress, which carries a percentage and an ECU reset count. A connection and at
 * least one parameter must be set before ExecuteAsync.
 */
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterUpdate;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2Plus.Commands;

public class Tea2PlusParameterUpdate : IMonitorable, IFingerprintable, ICommand
{
    /// <summary>
    /// Holds every setting and the node-to-parameters map. It is created once in Init and never
    /// replaced.
    /// </summary>
    private Executable executable;
    private Executor<IParameterUpdateResults, ParameterUpdateProgressDetails> executor;

    /// <summary>
    /// Leaves Connection null, so it must be assigned before ExecuteAsync; ValidateCommand enforces
    /// this.
    /// </summary>
    public Tea2PlusParameterUpdate()
    {
        using (log.privateLog.Constructor())
        {
            this.Init(default);
        }
    }

    public Tea2PlusParameterUpdate(IConnection connection)
    {
        using (log.privateLog.Constructor())
        {
            this.Init(connection);
        }
    }

    /// <summary>
    /// The command itself becomes the Executable's request object, which serves as the reservation
    /// key on the session coordinator. Address parameters are the default write access.
    /// </summary>
    private void Init(IConnection connection)
    {
        executable = new Executable(this);
        executor = new Executor<IParameterUpdateResults, ParameterUpdateProgressDetails>(executable);
        Connection = connection;
        executable.PreferredWriteAccess = ParameterAccessType.AddressParameter;
    }

    /// <summary>
    /// Returns the live list, so adding sources here changes which parameter and security sources
    /// the Executable picks.
    /// </summary>
    public IList<IDataSource> DataSources => executable.DataSources;

    public IConnection Connection { get => executable.Connection; set => executable.Connection = value; }
    
    public int Priority { get => executable.Priority; set => executable.Priority = value; }

    /// <summary>
    /// Builds a new flattened list on each read. Changing the returned list has no effect on the
    /// command; use AddParameter to add entries.
    /// </summary>
    public IList<KeyValuePair<Tea2PlusNode, Tea2PlusParameter>> Parameters 
        => executable.Parameters.ToList();

    public ParameterAccessType PreferredAccessType
    { 
        get => executable.PreferredWriteAccess;
        set
        {
            // Only these two values are accepted. Any other value, including a combination of
            // both, throws.
            if (value != ParameterAccessType.AddressParameter &&
                value != ParameterAccessType.DIDParameter)
            {
                throw new ArgumentOutOfRangeException("Value of PreferredAccessType must be a single flag.");
            }
            executable.PreferredWriteAccess = value;
        }
    }

    public Tea2PlusParameterUpdateProperties Properties { get => executable.properties; set => executable.properties = value; }

    public bool UseEcuKeyOffOnReset { get => executable.useEcuReset; set => executable.useEcuReset = value; }

    /// <summary>
    /// Creates the node's list on first use. Parameters are appended in call order and duplicates
    /// are kept.
    /// </summary>
    public void AddParameter(Tea2PlusNode node, Tea2PlusParameter parameter)
    {
        Check.NotNull.Require(log, node, nameof(node));
        Check.NotNull.Require(log, parameter, nameof(parameter));

        if (!executable.parameters.TryGetValue(node, out List<Tea2PlusParameter>? existingParameters))
        {
            existingParameters = new List<Tea2PlusParameter>();
            executable.parameters.Add(node, existingParameters);
        }

        existingParameters.Add(parameter);
    }

    /// <summary>
    /// AddRange enumerates the sequence right away. Later changes to the source sequence are not
    /// seen.
    /// </summary>
    public void AddParameterRange(Tea2PlusNode node, IEnumerable<Tea2PlusParameter> parameters)
    {
        Check.NotNull.Require(log, node, nameof(node));
        Check.NotNull.Require(log, parameters, nameof(parameters));

        if (!executable.parameters.ContainsKey(node))
        {
            executable.parameters.Add(node, new List<Tea2PlusParameter>());
        }

        executable.parameters[node].AddRange(parameters);
    }

    /// <summary>
    /// Removes every node. ValidateCommand then rejects execution until parameters are added again.
    /// </summary>
    public void ClearParameters()
    {
        executable.parameters.Clear();
    }

    /// <summary>
    /// Runs only after ValidateCommand has passed, so Connection is non-null and at least one pair
    /// is logged.
    /// </summary>
    private void LogInput(string callingMethod)
    {
        LogApi($"{callingMethod}:");
        LogApi("     Properties: [ResultLevel: {0}, AbortOnNodeError: {1}, AbortNodeOnFirstFailure: {2}]", Properties.ResultLevel, Properties.AbortOnNodeError, Properties.AbortNodeOnFirstFailure);
        LogApi("     PreferredAccessType: {0}, UseEcuKeyOffOnReset: {1}, PrePrograming.ControlDTCOff: {2}", PreferredAccessType, UseEcuKeyOffOnReset, PrePrograming.ControlDTCOff);
        LogApi("     Fingerprint: {0}", ApiLogger.MaybeNull(Fingerprint));
        LogApi("     DataSources: [{0}]", ApiLogger.Format(DataSources.Select(d => d.GetDescription())));
        LogApi("     Connection: {0}", ApiLogger.MaybeNull(Connection));
        LogApi("     Node Parameters:");
        foreach ((Tea2PlusNode node, Tea2PlusParameter param) in Parameters)
        {
            LogApi("             Node: {0}", node.ToLongString());
            LogApi("             Code: {0}", param.Id.Code);
            LogApi("             ValueXML: {0}", GetValueString(param));
        }
    }

    /// <summary>
    /// Values of 4096 bytes or more are not exported. For example, DataSize 4096 gives the
    /// placeholder text, while 4095 gives the XML.
    /// </summary>
    private static string GetValueString(IParameter parameter)
    {
        string valueString = "No value";
        if (parameter.HasDefinition && parameter.Value.HasValue)
        {
            valueString = parameter.Value.DataSize >= 4 * 1024
                ? "Value too large to be logged."
                : parameter.ExportValueToXml();
        }

        return valueString;
    }

    private static readonly BothLogs APILog = new(new DoubleLog("API"));

    private static void LogApi(string format, params object[] args)
    {
        BothLogs.TryLog(() => APILog.API(format, args));
    }

    /// <summary>
    /// The cast assumes every node id is a Tea2PlusNodeId. When called from LogCompletion, any
    /// exception raised here is swallowed by its catch.
    /// </summary>
    private static void LogOutput(string callingMethod, IParameterUpdateResults result)
    {
        LogApi($"{callingMethod}: {result.Count} OK results, {result.Errors.Count} errors");
        foreach (IUpdateNode updateNode in result)
        {
            LogApi("     Node {0}, updated: {1}"
                , ((Tea2PlusNodeId)updateNode.NodeId).ToHexString()
                , ApiLogger.Format(updateNode.Parameters.Select(p => p.Id.Code)));
        }
        foreach (ParameterNodeException error in result.Errors)
        {
            LogApi("     {0}", error.Message);
        }
    }

    private static BothLogs log = new(new DoubleLog(typeof(Tea2PlusParameterUpdate)));

    /// <summary>
    /// The checks run in order and the first failure throws. Because this happens before the
    /// connection is reserved, a rejected command changes nothing.
    /// </summary>
    private void ValidateCommand()
    {
        if (Connection is null)
        {
            throw log.Fatal(new InvalidOperationException("Connection must not be null."));
        }

        // Each access to Parameters rebuilds the flattened list, and the loop below builds it
        // again.
        if (Parameters.Count == 0)
        {
            throw log.Error(new InvalidOperationException("No parameters is added."));
        }

        foreach (var parameter in Parameters)
        {
            if (parameter.Key.NodeName is null)
            {
                throw log.Error(new InvalidOperationException("Node name in node must not be null"));
            }

            if (parameter.Key.MswPartnumber is null)
            {
                throw log.Error(new InvalidOperationException("Msw partnumber in node must not be null."));
            }

            // Only an exactly empty string is rejected. A part number made only of whitespace
            // passes.
            if (string.Empty.Equals(parameter.Key.MswPartnumber))
            {
                throw log.Error(new InvalidOperationException("Msw partnumber in node must not be empty."));
            }

            // Any read-only parameter rejects the whole command before the connection
            // is reserved.
            if (parameter.Value.AccessMode == AccessModeType.ReadOnly)
            {
                throw log.Error(new InvalidOperationException("All parameters must have write access"
                    , new ParameterNoWriteAccessException(parameter.Value.Id.Code)));
            }
        }
    }

    /// <summary>
    /// Validation and input logging run synchronously, so their errors are thrown from this call
    /// instead of faulting the returned task. Failures inside the running task are not seen by this
    /// catch.
    /// </summary>
    public Task<IParameterUpdateResults> ExecuteAsync(IProgress<ParameterUpdateProgress>? progress, 
        CancellationToken cancellationToken)
    {
        try
        {
            ValidateCommand();
            LogInput("Tea2PlusParameterUpdate.ExecuteAsync");
            // ProgressMapper turns each raw task progress into the public ParameterUpdateProgress
            // type before it reaches the caller.
            var progressAdapter = new ProgressAdapter<ParameterUpdateProgress>(progress, ProgressMapper);
            return executor.RunAsync(cancellationToken, progressAdapter);
        }
        catch (Exception ex)
        {
            LogApi("Tea2PlusParameterUpdate.ExecuteAsync: Exception: {0}", ex);
            throw;
        }
    }

    /// <summary>
    /// The shorter overloads pass null progress and/or CancellationToken.None to the full overload.
    /// </summary>
    public Task<IParameterUpdateResults> ExecuteAsync(IProgress<ParameterUpdateProgress>? progress)
    {
        return ExecuteAsync(progress, CancellationToken.None);
    }

    public Task<IParameterUpdateResults> ExecuteAsync(CancellationToken cancellationToken)
    {
        return ExecuteAsync(null, cancellationToken);
    }

    public Task<IParameterUpdateResults> ExecuteAsync()
    {
        return ExecuteAsync(null, CancellationToken.None);
    }

    /// <summary>
    /// tuple.Progress must be non-null. When Details is missing or of another type, the reset count
    /// is 0. For example, Percentage 40 with EcuResets 2 maps to (40, 2).
    /// </summary>
    private static ParameterUpdateProgress ProgressMapper((Progress Progress, object? Data) tuple)
    {
        var taskDetails = tuple.Progress?.Details as ParameterUpdateProgressDetails;

        return new ParameterUpdateProgress(tuple.Progress!.Percentage, taskDetails?.EcuResets ?? 0);
    }

    public override string ToString()
    {
        if (Connection != null)
        {
            return $"Tea2PlusParameterUpdate [{Connection}]";
        }

        return $"Tea2PlusParameterUpdate";
    }

    public TimeMonitor Monitor => executor.Monitor;

    /// <summary>
    /// Owns all state for a run. ExecuteAsync reads the settings once, when it builds the update
    /// task.
    /// </summary>
    private sealed class Executable : IExecutable<IParameterUpdateResults, ParameterUpdateProgressDetails>
    {
        internal bool useEcuReset;
        internal Tea2PlusParameterUpdateProperties properties
            = new Tea2PlusParameterUpdateProperties();
        internal IConnection? Connection;
        internal IPreProgramming PreProgramming = new PreProgramming();
        internal IList<IDataSource> DataSources = new List<IDataSource>();
        internal Dictionary<Tea2PlusNode, List<Tea2PlusParameter>> parameters = new();
        /// <summary>
        /// The same object is used for both Reserve and Unreserve, so the two calls always refer to
        /// the same request.
        /// </summary>
        private readonly object request;
        private Executor<IParameterUpdateResults, ParameterUpdateProgressDetails>? executor;
        private SequentialParameterUpdateTask? task;
        public Executable(object request)
        {
            this.request = request;
        }
        /// <summary>
        /// Takes the first source of each kind. One source that implements both interfaces can fill
        /// both roles.
        /// </summary>
        internal IParameterDataSource? ParameterSource => DataSources.FirstOrDefault(d => d is IParameterDataSource) as IParameterDataSource;
        internal ISecuritySource? SecuritySource => DataSources.FirstOrDefault(d => d is ISecuritySource) as ISecuritySource;
        /// <summary>
        /// Union removes pairs that compare equal, so a parameter added twice for one node may
        /// appear once here. The dictionary handed to the task still holds both copies.
        /// </summary>
        internal IEnumerable<KeyValuePair<Tea2PlusNode, Tea2PlusParameter>> Parameters => this.parameters.Count == 0
            ? new List<KeyValuePair<Tea2PlusNode, Tea2PlusParameter>>()
            : this.parameters.Select(nodeParams => nodeParams.Value.Select(param
                => new KeyValuePair<Tea2PlusNode, Tea2PlusParameter>(nodeParams.Key, param))).
                Aggregate((a, b) => a.Union(b));
        /// <summary>
        /// Task.Run receives the token, so if cancellation is already requested before the delegate
        /// starts, nothing is reserved or logged.
        /// </summary>
        public Task<IParameterUpdateResults> ExecuteAsync<T>(CancellationToken cancellationToken
            , IProgress<(T, object?)>? progress = null)
        {
            return Task.Run(new Func<IParameterUpdateResults>(() =>
            {
                // The reservation is taken outside the try block. If Reserve throws, neither
                // LogCompletion nor Unreserve runs.
                var requestSource = this.ReserveConnection();
                IParameterUpdateResults? result = null;
                Exception? exception = null;
                try
                {
                    IDiagnosticServices iso14229 = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(this.Connection!);
                    // The task receives the raw dictionary rather than the flattened Parameters,
                    // so duplicates and per-node order are kept.
                    this.task = new SequentialParameterUpdateTask(iso14229, ConnectionToAddress<TesterAddress>.Instance.Get(this.Connection!), this.parameters
                        , this.ParameterSource, this.SecuritySource, this.properties.ResultLevel
                        , this.properties.AbortOnNodeError, this.properties.AbortNodeOnFirstFailure
                        , this.useEcuReset, this.Priority, this.PreferredWriteAccess, this.Fingerprint
                        , requestSource, this.NodeProgrammingOrder
                        , preProgramming: this.PreProgramming);
                    // executor must already be set through the Executor property; otherwise this
                    // line throws. The shared monitor makes the command's Monitor reflect this
                    // task.
                    this.task.TimeMonitor = this.executor!.Monitor;
                    // Any progress object that is not a ProgressAdapter of ParameterUpdateProgress
                    // is passed to TaskDriver as null.
                    using (var taskDriver = new TaskDriver<ParameterUpdateProgress>(this.task, cancellationToken
                        , progress as ProgressAdapter<ParameterUpdateProgress>))
                    {
                        taskDriver.Execute();
                        result = this.task.GetResult();
                    }
                    return result!;
                }
                catch (Exception ex)
                {
                    // The exception is recorded only for logging. The rethrow below faults the
                    // returned task.
                    exception = ex;
                    throw;
                }
                finally
                {
                    // Cancellation takes priority in the log. A cancelled run logs "Cancelled"
                    // even if it also produced an exception or a result.
                    LogCompletion(cancellationToken.IsCancellationRequested, exception, result);
                    this.UnreserveConnection();
                }
            }), cancellationToken);
        }
        /// <summary>
        /// The coordinator is looked up again by Connection, so Connection must not change during a
        /// run or a different coordinator would be unreserved.
        /// </summary>
        private void UnreserveConnection()
        {
            Tea2PlusContext.SessionManager.SessionCoordinators[this.Connection!].Unreserve(this.request);
        }
        private object ReserveConnection()
        {
            Tea2PlusContext.SessionManager.SessionCoordinators[this.Connection!].Reserve(this.request);
            return this.request;
        }

        /// <summary>
        /// The empty catch means a logging failure cannot replace the run's exception or result.
        /// </summary>
        private void LogCompletion(bool isCancelled, Exception? exception, IParameterUpdateResults? results)
        {
            try
            {
                if (isCancelled)
                {
                    LogApi("Tea2PlusParameterUpdate.Completion: Cancelled");
                }
                else if (exception is not null)
                {
                    LogApi("Tea2PlusParameterUpdate.Completion: Error: {0}", exception.Message);
                }
                else if (results is not null)
                {
                    LogOutput("Tea2PlusParameterUpdate.Completion", results);
                }
            }
            catch { }
        }

        /// <summary>
        /// This write-only setter is the only way the private executor field gets a value.
        /// </summary>
        public Executor<IParameterUpdateResults, ParameterUpdateProgressDetails> Executor
        {
            set => this.executor = value;
        }
        public int Priority { get; set; }
        internal Fingerprint? Fingerprint { get; set; }
        internal List<Tea2PlusNode>? NodeProgrammingOrder { get; set; }
        internal ParameterAccessType PreferredWriteAccess { get; set; }
    }

    /// <summary>
    /// ControlDTCOff defaults to false. The copy constructor copies only that flag. Both
    /// constructors are internal, so callers outside the assembly can only supply their own
    /// IPreProgramming.
    /// </summary>
    public class PreProgramming : IPreProgramming
    {
        public bool ControlDTCOff
        {
            get => this.controlDTCOff;
            set => this.controlDTCOff = value;
        }
        private bool controlDTCOff = false;
        internal PreProgramming() { }
        internal PreProgramming(IPreProgramming other)
        {
            this.controlDTCOff = other.ControlDTCOff;
        }
    }

        /// <summary>
        /// Only a Tea2Plus Fingerprint is accepted here; null and other types throw. The public
        /// property below accepts null.
        /// </summary>
        IFingerprint IFingerprintable.Fingerprint { get => Fingerprint; set => Fingerprint = value as Fingerprint ?? throw log.Fatal(new ArgumentException("Tea2Plus.Fingerprint expected.")); }
        public Fingerprint? Fingerprint { get => executable.Fingerprint; set => executable.Fingerprint = value; }
        /// <summary>
        /// Passed unchanged to the update task. Null is allowed.
        /// </summary>
        public List<Tea2PlusNode>? NodeProgrammingOrder { get => executable.NodeProgrammingOrder; set => executable.NodeProgrammingOrder = value; }
        public IPreProgramming PrePrograming
        {
            get => executable.PreProgramming;
            // Null is rejected, so the Executable always has a pre-programming object to pass to
            // the task.
            set
            {
                if (value is null)
                {
                    throw log.Fatal(new ArgumentNullException("PreProgramming"));
                }
                executable.PreProgramming = value;
            }
        }
}
