using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2.Tasks;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Task = System.Threading.Tasks.Task;
using SequentialParameterUpdateTask = Torronix.ApciPlus.Tea2.Tasks.SequentialParameterUpdateTask;

namespace Torronix.ApciPlus.Tea2
{
    using ApciService = ApciWrapper.IApciService;
    using IParameterUpdateProperties = Architecture.Commands.ParameterUpdate.IParameterUpdateProperties;

    /// <summary>
    /// Updates Tea2 parameters in one or more Tea2 nodes.
    /// </summary>
    /// <remarks>
    /// A <see cref="ParameterUpdate"/> command always work with one or more Tea2
    /// nodes. It's not possible to exclude some parameters or nodes.
    /// </remarks>
    public class ParameterUpdate : Architecture.Commands.ICommand, Architecture.Commands.IFingerprintable
    {
        /// <summary>
        /// Entries go to a separate "API" log channel, and the class's own log sits on the next
        /// line; every write goes through TryLog, so a failing log write does not stop the command.
        /// </summary>
        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterUpdate)));

        /// <summary>
        /// The executable owns the run-time state. This wrapper only forwards properties to it and
        /// copies the parameters into it just before a run.
        /// </summary>
        private ParameterUpdate.Executable executable;
        private Executor<IParameterUpdateResults, ParameterUpdateProgressDetails> executor;
        /// <summary>Parameters specified to be updated.</summary>
        private readonly Dictionary<Tea2Node, List<Tea2Parameter>> parameters = new Dictionary<Tea2Node, List<Tea2Parameter>>();

        /// <summary>
        /// Initializes a new parameter update command.
        /// </summary>
        public ParameterUpdate()
        {
            // Both constructors share Initialize, so the executor is always bound to the same
            // executable this wrapper forwards to.
            Initialize(null);
        }

        public ParameterUpdate(IConnection connection)
        {
            Initialize(connection);
        }

        private void Initialize(IConnection connection)
        {
            this.executable = new Executable();
            // The executor is created around the executable before Connection is set. Connection
            // can still be changed later through the property.
            this.executor = new Executor<IParameterUpdateResults, ParameterUpdateProgressDetails>(this.executable);
            this.executable.Connection = connection;
        }

        /// <summary>
        /// Gets and sets the <see cref="ThreadPriority">ThreadPriority</see> for the
        /// parameter update thread.
        /// </summary>
        /// <value>The thread priority.</value>
        public int Priority
        {
            get { return executable.Priority; }
            set { executable.Priority = value; }
        }

        #region IFingerprintable Members

        Architecture.Entities.IFingerprint Architecture.Commands.IFingerprintable.Fingerprint
        {
            get { return Fingerprint; }
            set
            {
                // Only the Tea2 Fingerprint type is accepted through the interface. A null value
                // also fails the cast and is rejected.
                Fingerprint fingerprint = value as Fingerprint;
                if (fingerprint == null) {
                    throw log.Fatal(new ArgumentException("Tea2.Fingerprint expected."));
                }

                Fingerprint = fingerprint;
            }
        }

        public Fingerprint Fingerprint
        {
            get { return executable.Fingerprint; }
            set { executable.Fingerprint = value; }
        }

        #endregion

        /// <summary>Gets the parameters selected for update.</summary>
        /// <remarks>
        /// The returned list is always a new list of <see cref="Tea2Parameter"/>, containing
        /// all <b>TEA2</b> parameters added for update. To change multiple values, replace
        /// the <see cref="Value"/> of each element in list and than pass the list to the
        /// update <b>TEA2</b> command.
        /// </remarks>
        public IList<KeyValuePair<Tea2Node, Tea2Parameter>> Parameters
        {
            get
            {
                // Aggregate without a seed throws on an empty sequence, so the empty case returns
                // early.
                if (parameters.Count == 0) {
                    return new List<KeyValuePair<Tea2Node, Tea2Parameter>>();
                }

                // Union removes pairs that are equal, so a parameter added twice to the same node
                // is listed once here, even though the stored list keeps both.
                return parameters
                    .Select(nodeParams =>
                        nodeParams.Value.Select(param => new KeyValuePair<Tea2Node, Tea2Parameter>(nodeParams.Key, param))
                        )
                        .Aggregate((a, b) => a.Union(b))
                        .ToList();
            }
        }

        /// <summary>Add a single parameter to list of parameters to update.</summary>
        /// <param name="node">The node containing the parameter to update.</param>
        /// <param name="parameter">The parameter to update.</param>
        /// <remarks>
        /// The <see cref="Parameter"/> added should be retrieved from a parameter response.
        /// An easier way, using <see cref="ParameterRequest"/>, is to use
        /// <see cref="ParameterRequest.Execute()"/> and thereafter
        /// <see cref="ParameterRequestResults"/> helper methods to get a suitable
        /// <see cref="Parameter"/>.
        /// <para />
        /// Note that this method do not check if the parameter is already in the list
        /// to be updated.
        /// </remarks>
        /// <see cref="ParameterRequest"/>
        /// <see cref="ParameterRequest.Execute()"/>
        /// <see cref="ParameterRequestResults"/>
        public void AddParameter(Tea2Node node, Tea2Parameter parameter)
        {
            Check.NotNull.Require(log, node, "node");
            Check.NotNull.Require(log, parameter, "parameter");

            List<Tea2Parameter> parameterList;
            // The node is the dictionary key, so repeated calls for the same node append to one
            // list instead of replacing it.
            if (!parameters.TryGetValue(node, out parameterList)) {
                parameterList = new List<Tea2Parameter>();
                parameters.Add(node, parameterList);
            }

            parameterList.Add(parameter);
        }

        /// <summary>Add multiple parameters to list of parameters to update.</summary>
        /// <param name="node">The node containing the parameter to update.</param>
        /// <param name="parameters">The parameters to update.</param>
        /// <remarks>
        /// The <see cref="Parameter"/> added should be retrieved from a parameter response.
        /// An easier way, using <see cref="ParameterRequest"/>, is to use
        /// <see cref="ParameterRequest.Execute()"/> and thereafter
        /// <see cref="ParameterRequestResults"/> helper methods to get a suitable
        /// <see cref="Parameter"/>.
        /// <para />
        /// Note that this method do not check if the parameter is already in the list
        /// to be updated.
        /// </remarks>
        /// <see cref="ParameterRequest"/>
        /// <see cref="ParameterRequest.Execute()"/>
        /// <see cref="ParameterRequestResults"/>
        public void AddParameterRange(Tea2Node node, IEnumerable<Tea2Parameter> parameters)
        {
            Check.NotNull.Require(log, node, "node");
            Check.NotNull.Require(log, parameters, "parameters");

            List<Tea2Parameter> parameterList;
            if (!this.parameters.TryGetValue(node, out parameterList)) {
                parameterList = new List<Tea2Parameter>();
                this.parameters.Add(node, parameterList);
            }

            // Duplicates are appended as they are. An empty range still registers the node with an
            // empty list.
            parameterList.AddRange(parameters);
        }

        /// <summary>Clear parameters selected for update.</summary>
        public void ClearParameters()
        {
            this.parameters.Clear();
        }

        #region Command Members

        /// <summary>Gets the parameter data source assigned.</summary>
        /// <remarks>This is a convenience replacing calls to <see cref="DataSources"/>.</remarks>
        /// <value>The parameter data source.</value>
        public IParameterDataSource ParameterDataSource
        {
            // Only the first data source that implements IParameterDataSource is used. Any later
            // ones are ignored.
            get { return DataSources.FirstOrDefault(x => x is IParameterDataSource) as IParameterDataSource; }
        }

        /// <summary>
        /// Get the <see cref="IDataSource"/> used by this command.
        /// </summary>
        /// <value>The list of data sources.</value>
        public IList<Architecture.IDataSource> DataSources
        {
            get { return executable.DataSources; }
        }

        /// <summary>Gets and sets connection.</summary>
        /// <value>The connection.</value>
        public IConnection Connection
        {
            get { return executable.Connection; }
            set { executable.Connection = value; }
        }

        /// <summary>Gets and sets the command properties.</summary>
        public IParameterUpdateProperties Properties
        {
            get { return executable.Properties; }
            set { executable.Properties = value; }
        }

        private void LogInputsToApiLog(string callingMethod)
        {
            // Pick out the params into a comma delimited string
            StringBuilder sb = new StringBuilder();
            foreach (Architecture.IDataSource source in DataSources)
            {
                sb.Append(source.GetDescription());
                sb.Append("; ");
            }

            BothLogs.TryLog(() => APILog.API(callingMethod + ":"));
            BothLogs.TryLog(() => APILog.API("        Fingerprint:{0}",
                Fingerprint != null ? Fingerprint.TesterIdentity + " " + Fingerprint.Date.ToString() : "none"));
            BothLogs.TryLog(() => APILog.API("        Properties: (AbortOnNodeError:{0}, AbortNodeOnFirstFailure{1})",
                Properties.AbortOnNodeError.ToString(), Properties.AbortNodeOnFirstFailure.ToString()));
            BothLogs.TryLog(() => APILog.API("        DataSources:[{0}]", sb));
            BothLogs.TryLog(() => APILog.API("        NodeParameters:"));
            using (IEnumerator<KeyValuePair<Tea2Node, Tea2Parameter>> enumer = Parameters.GetEnumerator())
            {
                while (enumer.MoveNext())
                {
                    // The pair is copied to a local so each TryLog lambda captures its own node
                    // and parameter.
                    KeyValuePair<Tea2Node, Tea2Parameter> pair = enumer.Current;
                    BothLogs.TryLog(() => APILog.API("             Node:{0}", pair.Key.ToLongString()));
                    BothLogs.TryLog(() => APILog.API("             Code:{0}", pair.Value.Id.Code));
                }
            }
        }

        private void CloneParameters()
        {
            // The executable's dictionary is rebuilt on every run. Edits made to this command
            // after ExecuteAsync returns do not reach a run already in progress.
            executable.parameters.Clear();
            foreach (Tea2Node node in parameters.Keys)
            {
                executable.parameters.Add(node, new List<Tea2Parameter>());
                foreach (Tea2Parameter parameter in parameters[node])
                {
                    // Each parameter is copied through CreateTea2Parameter, so the background task
                    // works on its own instances rather than on the caller's objects.
                    executable.parameters[node].Add(Tea2Parameter.CreateTea2Parameter(parameter));
                }
            }
        }

        /// <summary>
        /// The checks run in order and the first failure throws. Missing setup is logged as Fatal;
        /// problems with the parameter list are logged as Error.
        /// </summary>
        private void ValidateCommand()
        {
            if (Connection == null)
            {
                throw log.Fatal(new InvalidOperationException("Connection must not be null."));
            }

            if (DataSources == null || ParameterDataSource == null)
            {
                throw log.Fatal(new InvalidOperationException("IParameterDataSource required."));
            }

            if (Properties == null)
            {
                throw log.Fatal(new InvalidOperationException("Properties must not be null."));
            }

            if (Fingerprint == null)
            {
                throw log.Fatal(new InvalidOperationException("Fingerprint must not be null."));
            }

            // An empty list is rejected here, so a run never starts with nothing to write.
            if (Parameters.Count == 0)
            {
                throw log.Error(new InvalidOperationException("No parameters are added."));
            }

            // A parameter is rejected when its bound definition has an edit level of 0. Parameters
            // with no binding or no struct pass this check.
            var nonWritablesParameters = Parameters.Where(x => x.Value.ParameterBinding != null && x.Value.ParameterBinding.ParameterStruct != null &&
                                                      x.Value.ParameterBinding.ParameterStruct.bEditLevel == 0).Select(x => x.Value.Id.Code).ToList();
            if (nonWritablesParameters.Count != 0)
            {
                var errMsg = $"Found parameter(s) that are not writable: {string.Join(", ", nonWritablesParameters)}.";
                throw log.Error(new InvalidOperationException(errMsg));
            }

            // Every parameter must carry a value before the run, because the update writes that
            // value.
            var notWithValues = Parameters.Where(x => !x.Value.Value.HasValue).Select(x => x.Value.Id.Code).ToList();
            if (notWithValues.Count != 0)
            {
                var errMsg = $"Found parameter(s) with no value: {string.Join(", ", notWithValues)}.";
                throw log.Error(new InvalidOperationException(errMsg));
            }

            // Any parameter that is bound to a PID definition is refused, whatever its value.
            var notUpdatableParameters = Parameters.Where(x => x.Value.ParameterBinding != null && x.Value.ParameterBinding.PidStruct != null).Select(x => x.Value.Id.Code).ToList();
            if (notUpdatableParameters.Count != 0)
            {
                var errMsg = $"Parameter of type PID can not be updated: {string.Join(", ", notUpdatableParameters)}.";
                throw log.Error(new InvalidOperationException(errMsg));
            }
        }

        /// <summary>Executes the <see cref="ParameterUpdate"/> asynchronously.</summary>
        /// <param name="progress">An optional object used to report progress.</param>
        /// <param name="cancellationToken">A token that can be used to cancel the operation.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        /// <exception cref="InvalidOperationException">The command is invalid.</exception>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="CommunicationException"></exception>
        /// <exception cref="OperationCanceledException"></exception>
        /// <exception cref="SecurityException"></exception>
        public Task<IParameterUpdateResults> ExecuteAsync(IProgress<Architecture.Commands.ParameterUpdate.ParameterUpdateProgress> progress, CancellationToken cancellationToken)
        {
            try
            {
                // Validation comes before cloning and logging, so an invalid command throws
                // synchronously from ExecuteAsync instead of through the returned task.
                ValidateCommand();
                CloneParameters();

                var progressAdapter = new ProgressAdapter<Architecture.Commands.ParameterUpdate.ParameterUpdateProgress>(progress, ProgressMapper);

                LogInputsToApiLog("ParameterUpdate.ExecuteAsync");
                // Parameters are already copied at this point. The returned task runs on the
                // executable's copy.
                return executor.RunAsync(cancellationToken, progressAdapter);
            }
            catch (Exception ex)
            {
                // The exception is logged to the API log and then rethrown unchanged, keeping its
                // original stack trace.
                BothLogs.TryLog(() => APILog.API("ParameterUpdate.ExecuteAsync: Exception:{0}", ex.ToString()));
                throw;
            }
        }

        /// <summary>Executes the <see cref="ParameterUpdate"/> command asynchronously.</summary>
        /// <param name="progress">An optional object used to report progress.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        /// <exception cref="InvalidOperationException">The command is invalid.</exception>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="CommunicationException"></exception>
        /// <exception cref="OperationCanceledException"></exception>
        /// <exception cref="SecurityException"></exception>
        public Task<IParameterUpdateResults> ExecuteAsync(IProgress<Architecture.Commands.ParameterUpdate.ParameterUpdateProgress> progress)
        {
            // A default token can never be cancelled.
            return ExecuteAsync(progress, new CancellationToken());
        }

        /// <summary>Executes the <see cref="ParameterUpdate"/> command asynchronously.</summary>
        /// <param name="cancellationToken">A token that can be used to cancel the operation.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        /// <exception cref="InvalidOperationException">The command is invalid.</exception>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="CommunicationException"></exception>
        /// <exception cref="OperationCanceledException"></exception>
        /// <exception cref="SecurityException"></exception>
        public Task<IParameterUpdateResults> ExecuteAsync(CancellationToken cancellationToken)
        {
            return ExecuteAsync((IProgress<Architecture.Commands.ParameterUpdate.ParameterUpdateProgress>)null, cancellationToken);
        }

        /// <summary>Executes the <see cref="ParameterUpdate"/> command asynchronously.</summary>
        /// <returns>A task representing the asynchronous operation.</returns>
        /// <exception cref="InvalidOperationException">The command is invalid.</exception>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="CommunicationException"></exception>
        /// <exception cref="OperationCanceledException"></exception>
        /// <exception cref="SecurityException"></exception>
        public Task<IParameterUpdateResults> ExecuteAsync()
        {
            return ExecuteAsync((IProgress<Architecture.Commands.ParameterUpdate.ParameterUpdateProgress>)null, new CancellationToken());
        }

        /// <summary>
        /// Only the percentage is passed on. The details object is dropped and the second value is
        /// always 0.
        /// </summary>
        private static Architecture.Commands.ParameterUpdate.ParameterUpdateProgress ProgressMapper((Progress, object) touple)
        {
            return new Architecture.Commands.ParameterUpdate.ParameterUpdateProgress(touple.Item1.Percentage, (ushort)0);
        }

        #endregion

        internal class Executable : IExecutable<IParameterUpdateResults, ParameterUpdateProgressDetails>
        {
            #region members
            public IConnection Connection { get; set; }
            public IList<Architecture.IDataSource> DataSources { get; set; } = new List<Architecture.IDataSource>();
            internal Fingerprint Fingerprint { get; set; }

            #endregion

            internal Dictionary<Tea2Node, List<Tea2Parameter>> parameters = new Dictionary<Tea2Node, List<Tea2Parameter>>();

            public Task<IParameterUpdateResults> ExecuteAsync<T>(CancellationToken cancellationToken,
                IProgress<(T, object)> progress = null)
            {
                // The same token is passed to Task.Run, so a token cancelled before the work
                // starts leaves the task cancelled without running the body.
                return Task.Run<IParameterUpdateResults>(() =>
                {
                    Exception exception = null;
                    ParameterUpdateResults result = null;
                    try
                    {
                        // If no service is returned for the connection, no update runs and the
                        // task completes with a null result and no error.
                        ApciService service = Tea2PlusContext.CommunicationBroker.GetApciCommunication(Connection);

                        if (service != null)
                        {
                            // If the connection settings are not SAE J1587 settings, the default
                            // J1587 timing values are used.
                            var apciTiming = Connection.Settings.CommunicationSettings as SaeJ1587Settings;
                            var ComProps = apciTiming == null
                                ? ApciWrapper.Apci.SaeJ1587Timing.Default.comProps
                                : apciTiming.TimingSettings.comProps;

                            // The priority argument is always 0, whatever the Priority property
                            // holds.
                            var task = new SequentialParameterUpdateTask(service, ComProps, ParameterDataSource, parameters, Properties.AbortOnNodeError, Properties.AbortNodeOnFirstFailure, 0, Fingerprint.GetFingerPrint());

                            // The progress callback reaches the driver only when it is a
                            // ProgressAdapter of this progress type. Any other IProgress is passed
                            // as null, so no progress is reported.
                            using (var driver = new TaskDriver<Architecture.Commands.ParameterUpdate.ParameterUpdateProgress>(task, cancellationToken,
                                progress as ProgressAdapter<Architecture.Commands.ParameterUpdate.ParameterUpdateProgress>))
                            {
                                driver.Execute();
                            }

                            // The result is read only after the driver has been disposed.
                            result = task.GetResult();
                        }

                        return result;
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                        throw;
                    }
                    finally
                    {
                        // Completion is logged whether the run succeeds, fails or is cancelled.
                        // The result is still null if an exception was thrown.
                        LogCompletion(cancellationToken.IsCancellationRequested, exception, result);
                    }
                }, cancellationToken);
            }

            public void LogCompletion(bool isCancelled, Exception exception, ParameterUpdateResults parameterUpdateResults)
            {
                try
                {
                    // Cancellation takes priority in the log, so a cancelled run that also threw
                    // is logged only as cancelled.
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() => APILog.API("ParameterUpdate.Completion: Cancelled"));
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(() => APILog.API("ParameterUpdate.Completion: Error: {0}", exception.Message));
                    }
                    else if (parameterUpdateResults != null)
                    {
                        // Count is the number of node results, not the number of parameters.
                        BothLogs.TryLog(() => APILog.API("ParameterUpdate.Completion: Result:{0} updated parameters, {1} errors", parameterUpdateResults.Count, parameterUpdateResults.Errors.Count));
                    }
                }
                catch
                {
                    // in general we should not ignore exeptions but for a logging function
                    // it should not crash the whole program
                }
            }

            #region IExecutable Members

            public Executor<IParameterUpdateResults, ParameterUpdateProgressDetails> Executor { get; set; }

            // Don't like to pass executable as vehicle, since vehicle is already part of
            // executable and I don't like passing an obect to itself. But there is currently no
            // better solution.
            public Architecture.Entities.IVehicle Vehicle { get; set; }

            public IParameterUpdateProperties Properties { get; set; }

            public int Priority { get; set; }

            public IParameterDataSource ParameterDataSource
            {
                // Same rule as the command's own property: the first matching data source wins.
                get { return DataSources.FirstOrDefault(x => x is IParameterDataSource) as IParameterDataSource; }
            }

            #endregion

        }
    }
}
