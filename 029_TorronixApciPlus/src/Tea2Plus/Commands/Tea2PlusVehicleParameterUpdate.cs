using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    /// <summary>
    /// TEA2PlusVehicleParameterUpdate Command
    /// <para/>
    /// Represents the command to update parameters for several nodes in a vehicle.
    /// <para/>
    /// If a DID does not require security access for writing, or if the required security access is already active,
    /// the update is performed immediately. If any of the parameters cannot be updated without security access, 
    /// an appropriate exception is reported.
    /// <para/>
    /// The preferred way of writing a parameter is indicated by the 
    /// optional <see cref="Tea2PlusVehicleParameterUpdate.PreferredAccessType"/> setting, which by default is set 
    /// to <see cref="ParameterAccessType.AddressParameter"/>. If the preferred method is not specified for a certain parameter,
    /// ApciPlus will automatically select a suitable alternative, if possible.
    /// <para/>
    /// The parameters values specified in <see cref="Tea2PlusVehicleParameterUpdate"/> should contain
    /// values converted from XML using <see cref="IParameter.ExportValueToXml"/>.
    /// <para/>
    /// During a parameter update, progress is reported via an <see cref="IProgress{T}"/> interface.
    /// There will always be at least one callback with 100% progress.
    /// <para/>
    /// The <see cref="ExecuteAsync"/> method returns an <see cref="IVehicleParameterUpdateResults"/>
    /// which contains all <see cref="IParameter"/>s updated by the command.
    /// If an error occurs during the operation, the operation will be aborted and processing of the command
    /// will end with a <see cref="ParameterException"/>.
    /// <para/>
    /// <para/>
    /// Example: Setting the optional value preferredAccessType to ParameterAccessType.DIDParameter,
    /// updates parameters for 2 nodes in a vehicle over J2534 and Teaplus, with progress reported.
    /// <para/>
    /// <code>
    ///  var result = await new Tea2PlusVehicleParameterUpdate
    ///  {
    ///     Connection = new J2534PassThru(),
    ///         
    ///     DataSources = { new Tea2PlusDataSource{ FileName = mddFileName } },
    ///     Vehicle = vehicle,
    ///     PreferredAccessType = ParameterAccessType.DIDParameter,
    ///     Priority = 1,
    ///     Parameters =
    ///     {
    ///        new Tea2PlusParameter("123456789", CreateParameterValue(12345))
    ///        new Tea2PlusParameter("HALL_LA", CreateParameterValue(true), new List&lt;INodeId&gt;
    ///        {
    ///            PredefinedTea2PlusNodeId.BCM 
    ///        })
    ///     },
    ///      Properties = new ParameterUpdateProperties { AbortNodeFirstFailure = true, ResultLevel = ParameterUpdateResultLevel.ParameterAndNodeResultLevel },
    ///      NodeProgrammingOrder = new List&lt;Tea2PlusNode&gt; { new Tea2PlusNode { NodeName = "BECMHYB", MswPartnumber = "36050997" },
    ///                                                   new Tea2PlusNode { NodeName = "BECMCFG", MswPartnumber = "36050998" } }
    ///  }.ExecuteAsync(new Progress&lt;VehicleParameterUpdateProgress&gt;(progress =&gt;
    ///  {
    ///     Console.WriteLine($"{ progress.Percentage } % done ");
    ///  }));
    /// </code>
    /// </summary>
    public class Tea2PlusVehicleParameterUpdate : IFingerprintable, ICommand
    {
        private static readonly BothLogs APILog = new(new DoubleLog("API"));
        private static readonly BothLogs log = new(new DoubleLog(typeof(Tea2PlusVehicleParameterUpdate)));

        /// <summary>
        /// Represents a list of parameters to be updated.
        /// </summary>
        public List<IParameter> Parameters { get; } = [];

        internal class Executable : IExecutable<IVehicleParameterUpdateResults, Dictionary<string, ParameterUpdateProgressDetails>>
        {
            /// <summary>
            /// The command instance itself is passed in as this token, so Reserve and Unreserve on
            /// the session coordinator always see the same object for one command.
            /// </summary>
            private readonly object request;

            private VehicleUpdateParameterTask? task;

            public List<Tea2PlusParameter> Parameters { get; } = [];

            internal IPreProgramming PreProgramming = new PreProgramming();

            public ParameterAccessType PreferredWriteAccess { get; set; } = ParameterAccessType.AddressParameter;

            public Executable(object request)
            {
                this.request = request;
                DataSources = [];
            }

            public IConnection Connection { get; set; }

            public Task<IVehicleParameterUpdateResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)>? progress = null)
            {
                return Task.Run(
                    () =>
                    {
                        // Reserved before the try so a failing reservation never reaches the
                        // finally block and never unreserves a connection this run did not
                        // reserve.
                        var session = ReserveConnection();
                        IVehicleParameterUpdateResults result = null;
                        Exception exception = null;
                        try
                        {
                            var aseAndLaneLayer = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection);
                            // The result level passed here is always ParameterResultLevel,
                            // whatever Properties.ResultLevel holds; Properties.ResultLevel is
                            // only logged.
                            task = new VehicleUpdateParameterTask(
                                aseAndLaneLayer,
                                ConnectionToAddress<TesterAddress>.Instance.Get(Connection),
                                Vehicle,
                                Parameters,
                                ParameterSource,
                                SecuritySource,
                                ParameterUpdateResultLevel.ParameterResultLevel,
                                Properties.AbortOnNodeError,
                                Properties.AbortNodeOnFirstFailure,
                                UseEcuReset,
                                Priority,
                                PreferredWriteAccess,
                                Fingerprint,
                                session,
                                NodeProgrammingOrder,
                                PreProgramming)
                            {
                                TimeMonitor = Executor.Monitor
                            };

                            // The cast yields null for any progress object that is not a
                            // ProgressAdapter, so progress passed in any other form is silently
                            // not reported.
                            using (var taskDriver = new TaskDriver<VehicleParameterUpdateProgress>(task, cancellationToken, progress as ProgressAdapter<VehicleParameterUpdateProgress>))
                            {
                                taskDriver.Execute();

                                result = GetResult(task.GetResult());
                            }
                        }
                        catch (Exception ex)
                        {
                            exception = ex;
                            // The exception is kept only so LogCompletion can report its message;
                            // rethrowing with throw preserves the stack trace.
                            throw;
                        }
                        finally
                        {
                            // Logging runs before the connection is released, and it runs on
                            // success, failure and cancellation alike; the original exception is
                            // rethrown unchanged.
                            LogCompletion(cancellationToken.IsCancellationRequested, exception, result);
                            UnreserveConnection();
                        }
                        return result;
                    }, cancellationToken);
            }

            private void UnreserveConnection()
            {
                Tea2PlusContext.SessionManager.SessionCoordinators[Connection].Unreserve(request);
            }

            private object ReserveConnection()
            {
                Tea2PlusContext.SessionManager.SessionCoordinators[Connection].Reserve(request);
                return request;
            }
            /// <summary>
            /// Merges per-node task results into one result per parameter code. A code with errors
            /// on some nodes and success on others becomes a single ParameterException wrapping a
            /// ParameterPartialFailException. Returns null when the task produced no result.
            /// </summary>
            internal VehicleParameterUpdateResults? GetResult(ParameterUpdateResults? taskResult)
            {
                if (taskResult == null) return null;

                var ecuResets = new Dictionary<INodeId, int>();
                var errorList = new List<ParameterException>();
                var parameterList = new List<Tea2PlusParameter>();

                //Create a easy searchable list of parameters, OK or BadRequest in all OK nodes
                foreach (var error in taskResult.Errors)
                {
                    // SingleOrDefault is safe here only because errorList is kept at one entry per
                    // parameter code; a second entry for a code would make it throw.
                    var existingError = errorList.SingleOrDefault(e => e.ParameterId.Code == error.ParameterId.Code);
                    if (existingError == null)
                    {
                        errorList.Add((ParameterException)error);
                    }
                    else
                    {
                        AddPartialFailExceptionWithException(errorList, error, existingError);
                    }
                }

                // Errors are merged first so that a parameter which succeeded on one node but
                // failed on another is found in errorList and recorded as an OK node of the
                // partial failure instead of as a plain success.
                foreach (UpdateNode node in taskResult)
                {
                    foreach (var parameter in node.Parameters)
                    {
                        var existingError = errorList.SingleOrDefault(e => e.ParameterId.Code == parameter.Id.Code);

                        if (existingError == null)
                        {
                            AddOrUpdateParameter(node, parameter, parameterList);
                        }
                        else
                        {
                            AddPartialFailExceptionWithParameter(errorList, node, parameter, existingError);
                        }
                    }

                    // Dictionary.Add throws if the task returns the same node twice.
                    ecuResets.Add(node.NodeId, node.EcuResets);
                }

                return new VehicleParameterUpdateResults(parameterList, errorList)
                {
                    NodeEcuResets = ecuResets
                };
            }

            /// <summary>
            /// Keeps one Tea2PlusParameter per code in parameterList and records each node it was
            /// written to in nodeParameters. The first node's entry maps to the listed parameter
            /// itself; later nodes map to their own parameter objects. A repeated node for the same
            /// code is ignored.
            /// </summary>
            private void AddOrUpdateParameter(UpdateNode node, Tea2PlusParameter parameter, List<Tea2PlusParameter> parameterList)
            {
                var finalParameter = parameterList.SingleOrDefault(p => p.Id.Code == parameter.Id.Code);

                if (finalParameter == null)
                {
                    if (!parameter.nodeParameters.ContainsKey((Tea2PlusNodeId)node.NodeId))
                    {
                        parameter.nodeParameters.Add((Tea2PlusNodeId)node.NodeId, parameter);
                    }
                    parameterList.Add(parameter);
                }
                else if (!finalParameter.nodeParameters.ContainsKey((Tea2PlusNodeId)node.NodeId))
                {
                    finalParameter.nodeParameters.Add((Tea2PlusNodeId)node.NodeId, parameter);
                }
            }

            /// <summary>
            /// Records a node where the parameter succeeded against a code that already has an
            /// error. A plain error is replaced by a new ParameterException whose inner exception
            /// is a partial failure listing the earlier failed node and this OK node; the list
            /// keeps one entry per code.
            /// </summary>
            private void AddPartialFailExceptionWithParameter(List<ParameterException> exceptionList, UpdateNode node, Tea2PlusParameter parameter,
                                                                                  ParameterException existingError)
            {
                if (existingError.InnerException is ParameterPartialFailException partialException)
                {
                    // OkNodes.Add throws if this node is already listed as OK for the code.
                    partialException.OkNodes.Add(node.NodeId, parameter);
                }
                else
                {
                    var newPartialException = new ParameterPartialFailException(existingError.ParameterId);
                    newPartialException.FailedNodes.Add(existingError.NodeId, existingError.InnerException);

                    newPartialException.OkNodes.Add(node.NodeId, parameter);
                    exceptionList.Remove(existingError);
                    exceptionList.Add(new ParameterException(existingError.NodeId,
                                    newPartialException.ParameterId,
                                    newPartialException));
                }
            }

            /// <summary>
            /// Folds a second failing node into the existing error for the same code. Example: a
            /// code failing on two nodes ends as one ParameterException carrying a partial failure
            /// with both nodes in FailedNodes.
            /// </summary>
            private void AddPartialFailExceptionWithException(List<ParameterException> exceptionList, ParameterNodeException error,
                                                              ParameterException existingError)
            {
                if (existingError.InnerException is ParameterPartialFailException partialException)
                {
                    partialException.FailedNodes.Add(error.NodeId, error.InnerException);
                    return;
                }

                var newPartialException = new ParameterPartialFailException(existingError.ParameterId);

                newPartialException.FailedNodes.Add(existingError.NodeId, existingError.InnerException);
                newPartialException.FailedNodes.Add(error.NodeId, error.InnerException);

                exceptionList.Remove(existingError);
                // The wrapper takes the node id of the latest error, while the first failing node
                // stays only in FailedNodes.
                exceptionList.Add(new ParameterException(error.NodeId, newPartialException.ParameterId, newPartialException));
            }

            /// <summary>
            /// Returns the first data source that implements IParameterDataSource, or null when
            /// none does; the order of DataSources decides which one is used.
            /// </summary>
            internal IParameterDataSource? ParameterSource
            {
                get
                {
                    foreach (var source in DataSources)
                    {
                        if (source is IParameterDataSource parameterSource)
                            return parameterSource;
                    }
                    return null;
                }
            }

            internal ISecuritySource SecuritySource
            {
                // Same first-match rule as ParameterSource; null when no source implements
                // ISecuritySource.
                get { return DataSources.FirstOrDefault(d => d is ISecuritySource) as ISecuritySource; }
            }

            private void LogCompletion(bool isCancelled, Exception? exception, IVehicleParameterUpdateResults? results)
            {
                ///Avoid causing errors in logging
                try
                {
                    // Cancellation is checked first, so a cancelled run is logged as cancelled
                    // even when it also ended with an exception.
                    if (isCancelled)
                    {
                        LogApi("Tea2PlusVehicleParameterUpdate.Completion: Cancelled");
                    }
                    else if (exception != null)
                    {
                        LogApi("Tea2PlusVehicleParameterUpdate.Completion: Error: {0}", exception.Message);
                    }
                    else if (results != null)
                    {
                        LogOutput("Tea2PlusVehicleParameterUpdate.Completion", results);
                    }
                }
                catch
                {
                }
            }

            public Executor<IVehicleParameterUpdateResults, Dictionary<string, ParameterUpdateProgressDetails>> Executor { get; set; }

            public IVehicle Vehicle { get; set; }

            public IParameterUpdateProperties Properties { get; set; }

            public int Priority { get; set; }

            public IList<IDataSource> DataSources { get; set; }
            public bool UseEcuReset { get; set; }

            public List<Tea2PlusNode> NodeProgrammingOrder { get; set; }
            internal Tea2Plus.Entities.Fingerprint Fingerprint { get; set; } = null!;
        }

        /// <summary>
        /// Priority of the task (1-15)
        /// 1 is most important, 15 which is lowest priority.
        /// Only important for gateways  
        /// </summary>
        public int Priority
        {
            get { return executable.Priority; }
            set { executable.Priority = value; }
        }

        /// <summary>
        /// Represents the vehicle on which to perform the operation
        /// </summary>
        public IVehicle Vehicle
        {
            get { return executable.Vehicle; }
            set { executable.Vehicle = value; }
        }

        /// <summary>
        /// Represents the sub provider/data sources to use for vehicle information
        /// and calibration data
        /// </summary>
        public IList<IDataSource> DataSources
        {
            get { return executable.DataSources; }
        }

        /// <summary>
        /// Represents the connection used to communicate with the vehicle
        /// </summary>
        public IConnection? Connection
        {
            get { return executable.Connection; }
            set { executable.Connection = value; }
        }

        /// <summary>
        /// Represents the command specific properties including Abort and Result settings
        /// </summary>
        public IParameterUpdateProperties Properties
        {
            get { return executable.Properties; }
            set { executable.Properties = value; }
        }

        /// <summary>
        /// Represents the preferred way of writing a parameter. Which by default is set
        /// to <see cref="ParameterAccessType.AddressParameter"/>. If <see cref="ParameterAccessType.AddressParameter"/> 
        /// is not possible then an attempt will be made to write by <see cref="ParameterAccessType.DIDParameter"/>, 
        /// and vice versa.
        /// </summary>
        public ParameterAccessType PreferredAccessType
        {
            get { return executable.PreferredWriteAccess; }
            set
            {
                // Only the two single values are accepted; combined flags or any other value are
                // rejected.
                if (value != ParameterAccessType.AddressParameter && value != ParameterAccessType.DIDParameter)
                {
                    throw new ArgumentOutOfRangeException("Value of PreferredAccessType must be a single flag.");
                }

                executable.PreferredWriteAccess = value;
            }
        }

        /// <summary>
        /// Represents an indication of ECU_Key_OFF_ON_reset is allowed when writing Parameters
        /// </summary>
        public bool UseEcuKeyOffOnReset
        {
            get { return executable.UseEcuReset; }
            set { executable.UseEcuReset = value; }
        }

        /// <summary>
        /// Represents a list of nodes in the NodeProgrammingOrder. If a node is not in this list, the nodes are programmed
        /// in the HW order. If there is no list then the node list from the Vehicle will be used
        /// </summary>
        public List<Tea2PlusNode> NodeProgrammingOrder
        {
            get { return executable.NodeProgrammingOrder; }
            set { executable.NodeProgrammingOrder = value; }
        }

        private static void LogOutput(string callingMethod, IVehicleParameterUpdateResults result)
        {
            LogApi("{0}: {1} OK results, {2} errors", callingMethod, result.Count, result.Errors.Count);
            LogApi("     Updated: {0}", result.Select(p=>p.Id.Code).Format());

            foreach (var error in result.Errors)
            {
                LogApi("     {0}", error.Message);
            }
        }

        private static void LogApi(string format, params object[] args)
        {
            BothLogs.TryLog(() => APILog.API(format, args));
        }

        /// <summary>
        /// Works on copies so changes the task makes to parameters never touch the caller's list;
        /// null entries are skipped. The foreach cast throws if an entry is not a
        /// Tea2PlusParameter.
        /// </summary>
        private void CloneParameters()
        {
            // Cleared first so running the same command again does not duplicate parameters from
            // an earlier run.
            executable.Parameters.Clear();

            foreach (Tea2PlusParameter parameter in this.Parameters)
            {
                if (parameter != null)
                {
                    executable.Parameters.Add(new Tea2PlusParameter(parameter));
                }
            }
        }

        /// <summary>
        /// Runs before anything is reserved or sent, so invalid input fails without touching the
        /// connection.
        /// </summary>
        private void ValidateCommand()
        {
            if (Connection == null)
            {
                throw log.Fatal(new InvalidOperationException("Connection must not be null."));
            }
            if (DataSources.Count == 0)
            {
                throw log.Fatal(new InvalidOperationException("DataSource required."));
            }
            if (Vehicle == null || Vehicle.Nodes.Count <= 0)
            {
                throw log.Fatal(new InvalidOperationException("Vehicle does not contain any nodes."));
            }
            if (Properties == null)
            {
                throw log.Fatal(new InvalidOperationException("Properties must not be null."));
            }
            // The cast throws if the vehicle holds a node that is not a Tea2PlusNode.
            foreach (Tea2PlusNode node in Vehicle.Nodes)
            {
                if (node.NodeName == null)
                {
                    throw log.Error(new InvalidOperationException("Node name in node must not be null."));
                }
                if (node.MswPartnumber == null)
                {
                    throw log.Error(new InvalidOperationException("Msw partnumber in node must not be null."));
                }
                if (node.MswPartnumber == string.Empty)
                {
                    throw log.Error(new InvalidOperationException("Msw partnumber in node must not be empty."));
                }
            }

            if (Parameters.Count == 0)
            {
                throw log.Error(new InvalidOperationException("No parameters is added."));
            }

            foreach (IParameter parameter in Parameters)
            {
                // A single read-only parameter rejects the whole command; the inner exception
                // names its code.
                if (parameter.AccessMode == AccessModeType.ReadOnly)
                {
                    throw log.Error(new InvalidOperationException("All parameters must be writable",
                        new ParameterNoWriteAccessException(parameter.Id.Code)));
                }
            }
        }

        private string GetVehicleString()
        {
            var str = new StringBuilder();
            if (executable.Vehicle != null)
            {
                str.Append(executable.Vehicle.ToString());
                str.Append("{");
                int counter = 0;
                foreach (var n in executable.Vehicle.Nodes)
                {
                    if (counter++ > 0)
                    {
                        str.Append(",");
                    }
                    var tea2PlusNode = n as Tea2PlusNode;
                    str.Append($"({(tea2PlusNode != null ? tea2PlusNode.ToLongString() : n.ToString())})");
                }

                str.Append("}");
            }
            else
            {
                str.Append("none");
            }
            return str.ToString();
        }

        private void LogInput(string callingMethod)
        {
            LogApi(callingMethod + ": Vehicle: {0}", GetVehicleString());
            LogApi("     Properties: [ResultLevel: {0}, AbortOnNodeError: {1}, AbortNodeOnFirstFailure: {2}]",
                  Properties.ResultLevel, Properties.AbortOnNodeError, Properties.AbortNodeOnFirstFailure);
            LogApi("     PreferredAccessType: {0}, UseEcuKeyOffOnReset: {1}, PrePrograming.ControlDTCOff: {2}",
                PreferredAccessType, UseEcuKeyOffOnReset, PrePrograming.ControlDTCOff);
            LogApi("     Fingerprint: {0}", Fingerprint.MaybeNull());
            LogApi("     DataSources: [{0}]", DataSources.Select(d => d.GetDescription()).Format());

            LogApi("     Vehicle Parameters:");
            foreach (var p in Parameters)
            {
                LogApi("             Code: {0}", p.Id.Code);
                LogApi("             Source nodes: {0}", p.SourceNodes.Select(p => ((Tea2PlusNodeId)p).ToHexString()).Format());
                LogApi("             ValueXML: {0}", GetValueString(p));
            }
        }

        private static string GetValueString(IParameter parameter)
        {
            var valueXml = "No value";
            if (parameter.HasDefinition)
            {
                if (parameter.Value.HasValue)
                {
                    // Values over 0xFFF (4095) in DataSize are not exported, to keep log lines
                    // bounded.
                    valueXml = parameter.Value.DataSize > 0xFFF ? "Value too large to be logged." : 
                        parameter.ExportValueToXml();
                }
            }
            return valueXml;
        }

        /// <summary>
        /// Executes the command asynchronously.
        /// </summary>
        /// <param name="cancellationToken">Use this token to cancel the operation.</param>
        /// <returns>The result of the command execution.</returns>
        /// <example>
        /// 
        /// This sample shows how to call the <see cref="ExecuteAsync(CancellationToken)"/> method.
        /// 
        /// <code source=".\Apci.Net.Samples\Tea2PlusSamples\Tea2+VehicleParameterUpdateSample.cs"/>
        /// </example>
        public Task<IVehicleParameterUpdateResults> ExecuteAsync(IProgress<VehicleParameterUpdateProgress>? progress, 
            CancellationToken cancellationToken)
        {
            try
            {
                // The order is fixed: validation must pass before parameters are copied, and
                // LogInput reads Properties, which validation has ensured is not null.
                ValidateCommand();
                CloneParameters();
                var adapter = new ProgressAdapter<VehicleParameterUpdateProgress>(progress, ProgressMapper);
                LogInput("Tea2PlusVehicleParameterUpdate.ExecuteAsync");
                // RunAsync returns a task, so errors raised while it runs are not caught below;
                // only setup errors are logged here.
                return executor.RunAsync(cancellationToken, adapter);
            }
            catch (Exception ex)
            {
                LogApi("Tea2PlusVehicleParameterUpdate.ExecuteAsync: Exception: {0}", ex);
                throw;
            }
        }

        /// <summary>
        /// Executes the command asynchronously.
        /// </summary>
        /// <param name="progress">Use this instance to receive progress updates.</param>
        /// <returns>The result of the command execution.</returns>
        /// <example>
        /// 
        /// This sample shows how to call the <see cref="ExecuteAsync(IProgress{VehicleParameterUpdateProgress})"/> method.
        /// 
        /// <code source=".\Apci.Net.Samples\Tea2PlusSamples\Tea2+VehicleParameterUpdateSample.cs"/>
        /// </example>
        public Task<IVehicleParameterUpdateResults> ExecuteAsync(IProgress<VehicleParameterUpdateProgress>? progress)
        {
            return ExecuteAsync(progress, CancellationToken.None);
        }

        /// <summary>
        /// Executes the command asynchronously.
        /// </summary>
        /// <param name="cancellationToken">Use this token to cancel the operation.</param>
        /// <returns>The result of the command execution.</returns>
        /// <example>
        /// 
        /// This sample shows how to call the <see cref="ExecuteAsync(CancellationToken)"/> method.
        /// 
        /// <code source=".\Apci.Net.Samples\Tea2PlusSamples\Tea2+VehicleParameterUpdateSample.cs"/>
        /// </example>
        public Task<IVehicleParameterUpdateResults> ExecuteAsync(CancellationToken cancellationToken)
        {
            return ExecuteAsync(null, cancellationToken);
        }

        /// <summary>
        /// Executes the command asynchronously.
        /// </summary>
        /// <returns>The result of the command execution.</returns>
        /// <example>
        /// 
        /// This sample shows how to call the <see cref="ExecuteAsync"/> method.
        /// 
        /// <code source=".\Apci.Net.Samples\Tea2PlusSamples\Tea2+VehicleParameterUpdateSample.cs"/>
        /// </example>
        public Task<IVehicleParameterUpdateResults> ExecuteAsync()
        {
            return ExecuteAsync(null, CancellationToken.None);
        }

        private static VehicleParameterUpdateProgress ProgressMapper((Progress? Progress, object? Object) tuple)
        {
            var vehicleProgress = tuple.Progress;

            // Extract the EcuResets dictionary from the Details object
            var details = tuple.Progress?.Details as Dictionary<string, ParameterUpdateProgressDetails>;
            // With no details, the reset map is empty rather than null; the percentage falls back
            // to 0 when no progress is given.
            var ecuResetsDict = details?.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.EcuResets) ?? [];

            return new VehicleParameterUpdateProgress(vehicleProgress?.Percentage ?? 0, ecuResetsDict!);
        }

        Architecture.Entities.IFingerprint? IFingerprintable.Fingerprint
        {
            get
            {
                return this.Fingerprint;
            }
            set
            {
                // Only the Tea2Plus fingerprint type can be stored, since the task takes that
                // concrete type.
                if (value is not Tea2Plus.Entities.Fingerprint fp)
                {
                    throw log.Fatal(new ArgumentException("Tea2Plus.Fingerprint expected."));
                }

                Fingerprint = fp;
            }
        }

        /// <summary>
        /// A Fingerprint-object.
        /// </summary>
        public Tea2Plus.Entities.Fingerprint Fingerprint
        {
            get { return executable.Fingerprint; }
            set { executable.Fingerprint = value; }
        }

        /// <summary>
        /// Both constructors build the Executable and its Executor here, so every public property
        /// can forward to executable from the start.
        /// </summary>
        private void Init(IConnection? connection)
        {
            executable = new Executable(this);
            executable.Connection = connection;
            executor = new Executor<IVehicleParameterUpdateResults,
                            Dictionary<string, ParameterUpdateProgressDetails>>(executable);
        }

        private Executable executable;
        private Executor<IVehicleParameterUpdateResults, Dictionary<string, ParameterUpdateProgressDetails>> executor;

        /// <summary>
        /// Default constructor
        /// </summary>
        public Tea2PlusVehicleParameterUpdate()
        {
            Init(null);
        }

        /// <summary>
        /// Constructor requires a connection
        /// </summary>
        public Tea2PlusVehicleParameterUpdate(IConnection? connection)
        {
            Init(connection);
        }

        /// <summary>
        /// Pre programing settings
        /// </summary>
        public IPreProgramming PrePrograming
        {
            get { return executable.PreProgramming; }
            set
            {
                // A null value is rejected so LogInput and the task can always read ControlDTCOff.
                if (value == null)
                {
                    throw log.Fatal(new ArgumentNullException(nameof(PreProgramming)));
                }

                executable.PreProgramming = value;
            }
        }


        /// <summary>
        /// Class containing the settings for pre programing of the cars nodes
        /// </summary>
        public class PreProgramming : IPreProgramming
        {
            private bool controlDTCOff = false;

            internal PreProgramming() { }

            internal PreProgramming(IPreProgramming other)
            {
                controlDTCOff = other.ControlDTCOff;
            }
            /// <summary>
            /// Indicates if control DTC off to should be done before programing
            /// or not. Default false
            /// </summary>
            public bool ControlDTCOff 
            {
                get { return controlDTCOff; }
                set { controlDTCOff = value; }  
            }
        }
    }
}
