/*
 * Checks a request to write parameters to a vehicle, copies its parameters, and runs the write as
 * a VehicleParameterUpdateTask in the background through an Executor. It then turns the per-node
 * outcome of that task into a single VehicleParameterUpdateResults. The public
 * VehicleParameterUpdate class only stores settings and passes Vehicle, Connection, Properties,
 * Priority and Fingerprint through to its nested Executable. Its own Parameters list stays
 * separate until ExecuteAsync copies it in. The expected order is to set Connection, DataSources,
 * Vehicle, Properties, Fingerprint and Parameters, and then call ExecuteAsync. Results from
 * several nodes are merged per parameter code, so a parameter that failed on any node is reported
 * only as an error, with the nodes where it failed or succeeded attached to that error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ApciWrapper = Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Tea2.Tasks;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = System.Threading.Tasks.Task;


namespace Torronix.ApciPlus.Tea2
{
    public class VehicleParameterUpdate : IFingerprintable, ICommand
    {
        /// <summary>
        /// Holds the state that the background run reads. The outer class writes into it before
        /// ExecuteAsync, and it is handed to the Executor created in Initialize. The second type
        /// argument is the progress-details type.
        /// </summary>
        internal class Executable : IExecutable<IVehicleParameterUpdateResults, Dictionary<string, ParameterUpdateProgressDetails>>
        {
            /// <summary>
            /// Read by ParameterDataSource, which picks the first entry that implements
            /// IParameterDataSource.
            /// </summary>
            public IList<IDataSource> DataSources { get; set; } = new List<IDataSource>();
            /// <summary>
            /// Filled only by CloneParameters, with the objects that CreateTea2Parameter returns
            /// for the outer Parameters list.
            /// </summary>
            public List<IParameter> Parameters { get; } = new List<IParameter>();
            public IConnection Connection { get; set; }

            /// <summary>
            /// Runs the whole update on a thread-pool thread. The token is also passed to Task.Run,
            /// so a token that is already cancelled before the work starts leaves the returned task
            /// cancelled without running it. If the broker returns no APCI communication for
            /// Connection, the task completes with null instead of throwing.
            /// </summary>
            public Task<IVehicleParameterUpdateResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
            {
                return Task.Run<IVehicleParameterUpdateResults>(() =>
                {
                    // Captured so that LogCompletion in the finally block knows whether the run
                    // failed, even though the exception is rethrown.
                    Exception exception = null;
                    VehicleParameterUpdateResults vehicleParameterUpdateResults = null;
                    try
                    {
                        var apci = Tea2PlusContext.CommunicationBroker.GetApciCommunication(Connection);
                        // Any progress object that is not a
                        // ProgressAdapter<VehicleParameterUpdateProgress> becomes null here, so
                        // the driver is then given null.
                        var progressAdapter = progress as ProgressAdapter<VehicleParameterUpdateProgress>;
                        if (apci != null)
                        {
                            // Use the timings settings from the connection, or apply SaeJ1587 defaults if the connection has no SaeJ1587 settings
                            var timingSettings = (Connection.Settings.CommunicationSettings as SaeJ1587Settings)?.TimingSettings.comProps ??
                                ApciWrapper.Apci.SaeJ1587Timing.Default.comProps;

                            // The task gets the copied Parameters, the two abort flags from
                            // Properties, and a fingerprint built by GetFingerPrint.
                            // ParameterDataSource is whichever data source matched first.
                            VehicleParameterUpdateTask parameterUpdateTask =
                                new VehicleParameterUpdateTask(apci, timingSettings, ParameterDataSource, Vehicle, Parameters,
                                Properties.AbortOnNodeError, Properties.AbortNodeOnFirstFailure, 0, Fingerprint.GetFingerPrint());

                            // Execute is called and the driver is disposed before the task result
                            // is read.
                            using (TaskDriver<VehicleParameterUpdateProgress> driver =
                                new TaskDriver<VehicleParameterUpdateProgress>(parameterUpdateTask, cancellationToken, progressAdapter))
                            {
                                driver.Execute();
                            }

                            // A null task result gives null results, which LogCompletion then
                            // leaves unlogged.
                            vehicleParameterUpdateResults = GetResult(parameterUpdateTask.GetResult());
                        }
                        return vehicleParameterUpdateResults;
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                        throw;
                    }
                    finally
                    {
                        // Runs on success, failure and cancellation. Cancellation is checked
                        // first, so a run that throws after cancellation was requested is logged
                        // as cancelled.
                        LogCompletion(cancellationToken.IsCancellationRequested, exception, vehicleParameterUpdateResults);
                    }
                }, cancellationToken);
            }

            /// <summary>
            /// Builds the results for the caller in two passes. First, every node error is folded
            /// into errorList so that each parameter code has at most one entry, which keeps the
            /// SingleOrDefault lookups from throwing. Then each node's updated parameters are
            /// either merged into resultsList or, if that code already has an error, recorded as an
            /// OK node on that error. Example: code X fails on node A and node B updates X, so X
            /// appears only in errorList, with A under FailedNodes and B under OkNodes.
            /// </summary>
            internal VehicleParameterUpdateResults GetResult(ParameterUpdateResults taskResult)
            {
                if (taskResult == null)
                    return null;

                List<ParameterException> errorList = new List<ParameterException>();
                List<Tea2Parameter> resultsList = new List<Tea2Parameter>();

                // Each entry of Errors must be a ParameterNodeException, because the foreach casts
                // it. The casts in the partial-fail helpers rely on the same thing.
                foreach (ParameterNodeException error in taskResult.Errors)
                {
                    ParameterException existingError = errorList.SingleOrDefault(e => e.ParameterId.Code == error.ParameterId.Code);
                    if (existingError == null)
                    {
                        errorList.Add(error);
                    }
                    else
                    {
                        AddPartialFailExceptionWithException(errorList, error, existingError);
                    }
                }

                // Holds one entry per node. Dictionary.Add throws ArgumentException if the same
                // NodeId appears twice in the task result.
                var ecuResets = new Dictionary<INodeId, int>();
                foreach (UpdateNode node in taskResult)
                {
                    foreach (Tea2Parameter parameter in node.Parameters)
                    {
                        ParameterException existingError = errorList.SingleOrDefault(e => e.ParameterId.Code == parameter.Id.Code);
                        if (existingError == null)
                        {
                            AddOrUpdateParameter(node, parameter, resultsList);
                        }
                        else
                        {
                            AddPartialFailExceptionWithParameter(errorList, node, parameter, existingError);
                        }
                    }
                    ecuResets.Add(node.NodeId, node.EcuResets);
                }

                // Errors are resolved before successes, so no code ends up in both lists, which is
                // what the results constructor asserts.
                return new VehicleParameterUpdateResults(resultsList, errorList) { NodeEcuResets = ecuResets};
            }

            /// <summary>
            /// The first node to report a code adds the parameter object itself to resultsList.
            /// Later nodes only add their own parameter instance to that object's nodeParameters
            /// under their node ID. A node already in SourceNodes is skipped; nodes are compared by
            /// ToString, so distinct ID instances with the same text count as the same node.
            /// </summary>
            private void AddOrUpdateParameter(UpdateNode node, Tea2Parameter parameter, List<Tea2Parameter> parameterList)
            {
                Tea2Parameter alreadyUpdatedParameter = parameterList.SingleOrDefault(p => p.Id.Code == parameter.Id.Code);
                if (alreadyUpdatedParameter == null)
                {
                    if (!parameter.SourceNodes.Any(i => i.ToString() == node.NodeId.ToString()))
                        parameter.nodeParameters.Add((Tea2NodeId)node.NodeId, parameter);

                    parameterList.Add(parameter);
                }
                else
                {
                    if (!alreadyUpdatedParameter.SourceNodes.Any(i => i.ToString() == node.NodeId.ToString()))
                        alreadyUpdatedParameter.nodeParameters.Add((Tea2NodeId)node.NodeId, parameter);
                }
            }

            /// <summary>
            /// If the existing error is already a partial failure, this node is simply added to its
            /// OkNodes. Otherwise the error is still the original single-node error from Errors. It
            /// is turned into a partial failure that lists that node as failed and this node as OK,
            /// and this replaces the old entry in the list.
            /// </summary>
            private void AddPartialFailExceptionWithParameter(List<ParameterException> exceptionList, UpdateNode node, Tea2Parameter parameter, ParameterException existingError)
            {
                ParameterPartialFailException exception = existingError.InnerException as ParameterPartialFailException;
                if (exception != null)
                {
                    exception.OkNodes.Add(node.NodeId, parameter);
                }
                else
                {
                    ParameterPartialFailException newException = new ParameterPartialFailException(existingError.ParameterId);
                    newException.FailedNodes.Add(((ParameterNodeException)existingError).NodeId, existingError.InnerException);
                    newException.OkNodes.Add(node.NodeId, parameter);
                    exceptionList.Remove(existingError);
                    // The replacement is a plain ParameterException whose inner exception is the
                    // partial failure. Later lookups therefore take the first branch, and the
                    // ParameterNodeException cast is never applied to it.
                    exceptionList.Add(new ParameterException(existingError.NodeId, newException.ParameterId, newException));
                }
            }

            /// <summary>
            /// Does the same folding for another failing node. An existing partial failure gains
            /// another FailedNodes entry. Otherwise the first error's node and this error's node
            /// become the two FailedNodes of a new partial failure. Example: X fails on A and then
            /// on B, which gives FailedNodes {A, B}, and the replacement carries B's NodeId.
            /// </summary>
            private void AddPartialFailExceptionWithException(List<ParameterException> exceptionList, ParameterNodeException error, ParameterException existingError)
            {
                ParameterPartialFailException exception = existingError.InnerException as ParameterPartialFailException;
                if (exception != null)
                {
                    exception.FailedNodes.Add(error.NodeId, error.InnerException);
                }
                else
                {

                    ParameterPartialFailException newException = new ParameterPartialFailException(existingError.ParameterId);
                    newException.FailedNodes.Add(((ParameterNodeException)existingError).NodeId, existingError.InnerException);
                    newException.FailedNodes.Add(error.NodeId, error.InnerException);
                    exceptionList.Remove(existingError);
                    exceptionList.Add(new ParameterException(error.NodeId, newException.ParameterId, newException));
                }
            }

            /// <summary>
            /// Logs one line chosen in order of precedence: cancelled, then error, then the result
            /// counts. When none applies, for example the null result when no APCI communication
            /// was found, nothing is logged.
            /// </summary>
            public void LogCompletion(bool isCancelled, Exception exception, VehicleParameterUpdateResults vehicleParameterUpdateResults)
            {
                try
                {
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() => APILog.API($"VehicleParameterUpdate.Completion: Cancelled"));
                    }
                    else
                    if (exception != null)
                    {
                        BothLogs.TryLog(() => APILog.API("VehicleParameterUpdate.Completion: Error: {0}", exception));
                    }
                    else
                    if (vehicleParameterUpdateResults != null)
                    {
                        BothLogs.TryLog(() => APILog.API("VehicleParameterUpdate.Completion: Result:{0} updated parameters, {1} errors", vehicleParameterUpdateResults.Count, vehicleParameterUpdateResults.Errors.Count));
                    }
                }
                catch // We don't want exceptions in the completion method in exception paths
                {

                }
            }

            public Executor<IVehicleParameterUpdateResults, Dictionary<string, ParameterUpdateProgressDetails>> Executor { get; set; }
            public IVehicle Vehicle { get; set; }
            public IParameterUpdateProperties Properties { get; set; }
            public int Priority { get; set; }
            /// <summary>
            /// Same lookup as the outer ParameterDataSource: the first entry that implements
            /// IParameterDataSource, or null when there is none or DataSources is null.
            /// </summary>
            public IParameterDataSource ParameterDataSource => DataSources?.FirstOrDefault(x => x is IParameterDataSource) as IParameterDataSource;
            internal Fingerprint Fingerprint { get; set; }
        }

        /// <summary>
        /// APILog records the public call trail (inputs, completion and exceptions), while log is
        /// used for validation exceptions.
        /// </summary>
        static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
        static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(VehicleParameterUpdate)));

        /// <summary>
        /// Created once per instance in Initialize. All the properties passed through to it read
        /// and write this object.
        /// </summary>
        private Executable executable;
        private Executor<IVehicleParameterUpdateResults, Dictionary<string, ParameterUpdateProgressDetails>> executor;

        /// <summary>
        /// The caller's list. It is checked and then copied into executable.Parameters on each
        /// ExecuteAsync call.
        /// </summary>
        public List<IParameter> Parameters { get; } = new List<IParameter>();

        public VehicleParameterUpdate()
        {
            Initialize(null);
        }
        
        public VehicleParameterUpdate(IConnection connection)
        {
            Initialize(connection);
        }

        /// <summary>
        /// Shared by both constructors. A null connection is allowed here and is only rejected
        /// later by ValidateCommand.
        /// </summary>
        private void Initialize(IConnection connection)
        {
            executable = new Executable();
            executor = new Executor<IVehicleParameterUpdateResults, Dictionary<string, ParameterUpdateProgressDetails>>(executable);
            executable.Connection = connection;
        }

        public IVehicle Vehicle
        {
            get
            {
                return executable.Vehicle;
            }

            set
            {
                executable.Vehicle = value;
            }
        }

        public IList<IDataSource> DataSources
        {
            get
            {
                return executable.DataSources;
            }
        }

        /// <summary>
        /// Null when no entry implements IParameterDataSource, a case that ValidateCommand rejects.
        /// </summary>
        public IParameterDataSource ParameterDataSource
        {
            get
            {
                return DataSources?.FirstOrDefault(x => x is IParameterDataSource) as IParameterDataSource;
            }
        }

        public IConnection Connection
        {
            get
            {
                return executable.Connection;
            }

            set
            {
                executable.Connection = value;
            }
        }

        public IParameterUpdateProperties Properties
        {
            get
            {
                return executable.Properties;
            }
            set
            {
                executable.Properties = value;
            }
        }

        /// <summary>
        /// In this class it is called only after ValidateCommand, which guarantees that Vehicle and
        /// Properties are non-null for the dereferences below.
        /// </summary>
        private void LogInputsToApiLog(string callingMethod)
        {
            StringBuilder sb = new StringBuilder();
            foreach (IDataSource dataSource in DataSources)
            {
                sb.Append(dataSource.GetDescription());
                sb.Append("; ");
            }
            StringBuilder nodesSb = new StringBuilder();
            // The foreach casts each vehicle node to Tea2Node.
            foreach (Tea2Node node in executable.Vehicle.Nodes)
            {
                nodesSb.Append(node.ToLongString());
                nodesSb.Append("; ");
            }
            BothLogs.TryLog(() => APILog.API($"{callingMethod}:"));
            BothLogs.TryLog(() => APILog.API("        Fingerprint:{0}", Fingerprint != null ? Fingerprint.TesterIdentity + " " + Fingerprint.Date : "none"));
            BothLogs.TryLog(() => APILog.API("        Properties: (AbortOnNodeError:{0}, AbortNodeOnFirstFailure{1})", Properties.AbortOnNodeError, Properties.AbortNodeOnFirstFailure));
            BothLogs.TryLog(() => APILog.API("        Vehicle:{0}", executable.Vehicle));
            BothLogs.TryLog(() => APILog.API("        DataSources:[{0}]", sb));
            BothLogs.TryLog(() => APILog.API("        Nodes:[{0}]", nodesSb));
            BothLogs.TryLog(() => APILog.API($"        Parameters:"));
            foreach (IParameter parameter in Parameters)
            {
                BothLogs.TryLog(() => APILog.API("             Code:{0}", parameter.Id.Code));
            }
        }

        /// <summary>
        /// Clears executable.Parameters first so that repeated ExecuteAsync calls do not pile up
        /// entries. It then adds one object from CreateTea2Parameter for each non-null parameter,
        /// and the foreach casts every entry to Tea2Parameter.
        /// </summary>
        void CloneParameters()
        {
            executable.Parameters.Clear();
            foreach (Tea2Parameter parameter in Parameters)
            {
                if (parameter != null)
                {
                    executable.Parameters.Add(Tea2Parameter.CreateTea2Parameter(parameter));
                }
            }
        }

        /// <summary>
        /// Checks in a fixed order and throws InvalidOperationException at the first problem found.
        /// Only an empty Parameters list is logged as an error rather than as fatal. Each parameter
        /// is rejected if its binding has an edit level of 0, if it has no value, or if it is bound
        /// as a PID.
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

            if (Vehicle == null || Vehicle.Nodes.Count <= 0)
            {
                throw log.Fatal(new InvalidOperationException("Vehicle does not contain any nodes."));
            }

            if (Properties == null)
            {
                throw log.Fatal(new InvalidOperationException("Properties must not be null."));
            }

            if (Fingerprint == null)
            {
                throw log.Fatal(new InvalidOperationException("Fingerprint must not be null."));
            }

            if (Parameters.Count == 0)
            {
                throw log.Error(new InvalidOperationException("No parameters are added."));
            }

            foreach(IParameter parameter in Parameters)
            {
                Tea2Parameter tea2Parameter = parameter as Tea2Parameter;

                if (tea2Parameter.ParameterBinding?.ParameterStruct != null && tea2Parameter.ParameterBinding.ParameterStruct.bEditLevel == 0)
                {
                    throw log.Fatal(new InvalidOperationException($"Parameter {parameter} is not writable."));
                }

                if(!tea2Parameter.Value.HasValue)
                {
                    throw log.Fatal(new InvalidOperationException($"Parameter {parameter} has no value."));
                }

                if (tea2Parameter.ParameterBinding?.PidStruct != null)
                {
                    throw log.Fatal(new InvalidOperationException($"Parameter {parameter} is of type PID which can not be updated."));
                }
            }
        }

        /// <summary>
        /// Executes the Tea2PlusTask "VehicleParameterUpdateTask"
        /// </summary>
        /// <param name="progress">Optional, pass null for no progress</param>
        /// <param name="cancellationToken">Optional, pass default to not allow cancel</param>
        /// <returns>Task of VehicleParameterUpdateResults</returns>
        public Task<IVehicleParameterUpdateResults> ExecuteAsync(IProgress<VehicleParameterUpdateProgress> progress, CancellationToken cancellationToken)
        {
            // Setup runs synchronously, so a validation or setup exception is logged to the API
            // log and rethrown from this call itself rather than stored in the returned task. The
            // order matters: CloneParameters only runs on checked input, and LogInputsToApiLog
            // needs the checks to have passed.
            try
            {
                ValidateCommand();
                CloneParameters();
                // Wraps the caller's progress, which may be null, so that ProgressMapper converts
                // each Progress report from the task into a VehicleParameterUpdateProgress.
                var adapter = new ProgressAdapter<VehicleParameterUpdateProgress>(progress, ProgressMapper);
                LogInputsToApiLog("VehicleParameterUpdate.ExecuteAsync");
                return executor.RunAsync<Progress>(cancellationToken, adapter);
            }
            catch (Exception ex)
            {
                BothLogs.TryLog(() => APILog.API("VehicleParameterUpdate.ExecuteAsync: Exception:{0}", ex));
                throw;
            }
        }

        /// <summary>
        /// Executes the Tea2PlusTask "VehicleParameterUpdateTask"
        /// </summary>
        /// <param name="progress">Optional, pass null for no progress</param>
        /// <returns>Task of VehicleParameterUpdateResults</returns>
        public Task<IVehicleParameterUpdateResults> ExecuteAsync(IProgress<VehicleParameterUpdateProgress> progress)
        {
            // A newly constructed CancellationToken can never be cancelled, so this run cannot be
            // cancelled.
            return ExecuteAsync(progress, new CancellationToken());
        }

        /// <summary>
        /// Executes the Tea2PlusTask "VehicleParameterUpdateTask"
        /// </summary>
        /// <param name="cancellationToken">Optional, pass default to not allow cancel</param>
        /// <returns>Task of VehicleParameterUpdateResults</returns>
        public Task<IVehicleParameterUpdateResults> ExecuteAsync(CancellationToken cancellationToken)
        {
            return ExecuteAsync(null, cancellationToken);
        }

        /// <summary>
        /// Executes the Tea2PlusTask "VehicleParameterUpdateTask"
        /// </summary>
        /// <returns>Task of VehicleParameterUpdateResults</returns>
        public Task<IVehicleParameterUpdateResults> ExecuteAsync()
        {
            return ExecuteAsync(null, new CancellationToken());
        }

        /// <summary>
        /// Only the percentage is carried over. The second tuple item is ignored, and the second
        /// constructor argument is null.
        /// </summary>
        private static VehicleParameterUpdateProgress ProgressMapper((Progress progress, object) touple)
        {
            return new VehicleParameterUpdateProgress(touple.progress.Percentage, null);
        }

        /// <summary>
        /// Command priority
        /// </summary>
        public int Priority
        {
            get
            {
                return executable.Priority;
            }
            set
            {
                executable.Priority = value;
            }
        }

        /// <summary>
        /// This explicit interface setter accepts only the concrete Tea2 Fingerprint. Null also
        /// fails the type test and throws ArgumentException, whereas the public Fingerprint
        /// property below accepts null.
        /// </summary>
        IFingerprint IFingerprintable.Fingerprint {
            get
            {
                return this.Fingerprint;
            }
            set
            {
                if (!(value is Fingerprint))
                    throw log.Fatal(new ArgumentException($"Tea2.Fingerprint expected."));
                this.Fingerprint = (Fingerprint)value;
            }
        }

        /// <summary>
        /// Stored on the executable, where the background run calls GetFingerPrint on it. It must
        /// be set before ExecuteAsync, because ValidateCommand rejects null.
        /// </summary>
        public Fingerprint Fingerprint
        {
            get
            {
                return executable.Fingerprint;
            }

            set
            {
                executable.Fingerprint = value;
            }
        }
    }

    /// <summary>
    /// Used as the progress-details type argument of Executable and of the executor.
    /// </summary>
    internal class ParameterUpdateProgressDetails
    {
        public List<ApciWrapper.Apci.Fingerprint> Fingerprints { get; set; }
    }
}
