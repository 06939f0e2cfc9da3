/*
 * Asks a TEA2+ node to define a dynamic data identifier (DDDID) from a list of ranged parameters,
 * as an asynchronous command. Callers set the DDDID, data sources, ranged parameters, fingerprint,
 * node and connection, and all of these are stored on a nested Executable. ExecuteAsync validates
 * them, logs the call and hands the executable to an Executor. When it runs, the executable
 * returns null early if cancellation was already requested. Otherwise it gets the ISO 14229 layer
 * for the connection, builds a DefineDynamicIdentifierRequestTask with the first security data
 * source, drives it and returns its result, logging a completion line on each path the delegate
 * reaches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.DefineDynamicDataIdentifier;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    public class Tea2PlusDefineDynamicDataIdentifierRequest : ICommand, IFingerprintable
    {
        private sealed class Executable : IExecutable<IDefineDynamicDataIdentifierResult, object>
        {
            /// <summary>
            /// Picks the first data source that implements ISecuritySource, or null when none does;
            /// ValidateCommand rejects the null case before a run.
            /// </summary>
            private ISecuritySource SecuritySource => dataSources.FirstOrDefault(d => d is ISecuritySource) as ISecuritySource;

            private Executor<IDefineDynamicDataIdentifierResult, object> executor;
            public int Priority { get; set; }
            public Tea2PlusNode Node { get; set; }
            /// <summary>
            /// Public fields are written directly through the outer class's properties and are read
            /// only when the task is built.
            /// </summary>
            public ushort dddid;
            /// <summary>
            /// The list instance is created once and exposed by the outer DataSources property, so
            /// callers add sources to it rather than replace it.
            /// </summary>
            public IList<IDataSource> dataSources = new List<IDataSource>();
            /// <summary>
            /// Exposed as is through the outer RangedParameter property; the entries the caller
            /// adds are the ones passed to the task.
            /// </summary>
            public List<DefineDynamicDataIdentifierRequest.RangedParameter> RangedParameter = new List<DefineDynamicDataIdentifierRequest.RangedParameter>();
            public Tea2Plus.Entities.Fingerprint fingerprint;
            public IConnection Connection;

            public Task<IDefineDynamicDataIdentifierResult> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
            {
                return Task.Run(() =>
                {
                    IDefineDynamicDataIdentifierResult result = null;
                    Exception error = null;
                    
                    try {
                        // If the token is cancelled after Task.Run has started the delegate but
                        // before any work begins, the executor is asked to cancel and null is
                        // returned. The finally block still logs this run as cancelled.
                        if (cancellationToken.IsCancellationRequested) {
                            executor.CancelAsync();
                            return null; }
                        // A null layer stops the run with InvalidOperationException, which is
                        // recorded and logged as an error.
                        var iso14229 = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection);
                        if (iso14229 == null)
                            throw new InvalidOperationException("Failed to get ISO14229 application layer for connection.");

                        // The node, security source, DDDID, priority, fingerprint and ranged
                        // parameters are all read at this point, so changes made before the run
                        // are included.
                        var task = new DefineDynamicIdentifierRequestTask(iso14229,
                                                                         ConnectionToAddress<TesterAddress>.Instance.Get(Connection),
                                                                         Node,
                                                                         SecuritySource,
                                                                         dddid,
                                                                         Priority,
                                                                         fingerprint,
                                                                         RangedParameter);
                        // Gives the task the Monitor of the executor stored through the Executor
                        // setter; this needs that setter to have been called before the run.
                        task.TimeMonitor = executor.Monitor;
                        // The as-cast passes null when progress is not a ProgressAdapter of this
                        // type, and the using disposes the driver even if Execute throws.
                        using (var driver = new TaskDriver<DefineDynamicDataIdentifierProgress>(task,
                                                                                               cancellationToken,
                                                                                               progress as ProgressAdapter<DefineDynamicDataIdentifierProgress>))
                        {
                            driver.Execute();
                            result = task.GetResult();
                            return result;
                        }
                    }
                    catch (Exception exception) {
                        // Recorded only for the completion log and then rethrown unchanged.
                        error = exception;
                        throw;
                    }
                    finally {
                        LogCompletion(cancellationToken.IsCancellationRequested, error, result);
                    }
                }, cancellationToken);
            }

            /// <summary>
            /// Cancellation takes precedence over an error. A successful run logs only a "Result:"
            /// label, not the result's content, and a null result with no error logs nothing.
            /// Logging failures are swallowed so they cannot mask the exception leaving the finally
            /// block.
            /// </summary>
            private void LogCompletion(bool isCancelled, Exception exception, IDefineDynamicDataIdentifierResult result)
            {
                try {
                    if (isCancelled) {
                        BothLogs.TryLog(() => APILog.API("Tea2PlusDefineDynamicDataIdentifierRequest.Completion: Cancelled"));
                    }
                    else if (exception != null) {
                        BothLogs.TryLog(() => APILog.API("Tea2PlusDefineDynamicDataIdentifierRequest.Completion: Error: {0}", exception.Message));
                    }
                    else if (result != null) {
                        BothLogs.TryLog(() => APILog.API("Tea2PlusDefineDynamicDataIdentifierRequest.Completion: Result:"));
                    }
                }
                catch (Exception) { }
            }

            /// <summary>
            /// Write-only; the stored executor is used for early cancellation and as the source of
            /// the task's time monitor.
            /// </summary>
            public Executor<IDefineDynamicDataIdentifierResult, object> Executor { set => executor = value; }
        }

        /// <summary>
        /// Static and shared: log reports argument and validation faults, and APILog writes the API
        /// call and completion lines.
        /// </summary>
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusDefineDynamicDataIdentifierRequest)));
        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
        private Executable executable;
        private Executor<IDefineDynamicDataIdentifierResult, object> executor;
        
        public Tea2PlusDefineDynamicDataIdentifierRequest(IConnection connection)
        {
            using (log.privateLog.Constructor()) {
                Init(connection);
            }
        }
        private void Init(IConnection connection)
        {
            // The executable is created before Connection is assigned, because that setter writes
            // into it.
            executable = new Executable();
            executor = new Executor<IDefineDynamicDataIdentifierResult, object>(executable);
            Connection = connection;
        }
        public Tea2PlusDefineDynamicDataIdentifierRequest()
        {
            using (log.privateLog.Constructor()) {
                Init(null);
            }
        }

        public int Priority { get => executable.Priority; set => executable.Priority = value; }
        /// <summary>
        /// Any INode is accepted as the argument, but only a Tea2PlusNode is stored. Null and other
        /// node types both throw ArgumentException and leave any earlier node in place.
        /// </summary>
        public void SetNode(INode node)
        {
            if (node == null)
                throw log.Error(new ArgumentException("Node is not allowed to be null"));
            
            if (node is Tea2PlusNode teaNode)
                executable.Node = teaNode;
            else
                throw log.Error(new ArgumentException("Node is not Tea2PlusNode"));
        }

        public Task<IDefineDynamicDataIdentifierResult> ExecuteAsync(IProgress<DefineDynamicDataIdentifierProgress> progress, CancellationToken cancellationToken)
        {
            try {
                ValidateCommand();
                var p = new ProgressAdapter<DefineDynamicDataIdentifierProgress>(progress, ProgressMapper);
                // The call is logged only after validation passes; a rejected command is logged by
                // the catch below with the whole exception, not just its message.
                LogInputsToApiLog($"Tea2PlusDefineDynamicDataIdentifierRequest.ExecuteAsync");
                return executor.RunAsync(cancellationToken, p);
            } catch(Exception ex) {
                BothLogs.TryLog(() => APILog.API("Tea2PlusDefineDynamicDataIdentifierRequest.ExecuteAsync: Exception:{0}", ex));
                throw;
            }
        }
        
        public Task<IDefineDynamicDataIdentifierResult> ExecuteAsync(IProgress<DefineDynamicDataIdentifierProgress> progress) => ExecuteAsync(progress, default);
        public Task<IDefineDynamicDataIdentifierResult> ExecuteAsync(CancellationToken cancellationToken) => ExecuteAsync(null, cancellationToken);
        public Task<IDefineDynamicDataIdentifierResult> ExecuteAsync() => ExecuteAsync(null, default);
        
        private static DefineDynamicDataIdentifierProgress ProgressMapper((Progress Progress, object Result) touple)
        {
            return new DefineDynamicDataIdentifierProgress(touple.Progress.Percentage);
        }

        private void LogInputsToApiLog(string callingMethod)
        {
            BothLogs.TryLog(() => APILog.API(callingMethod));
        }
        
        private void ValidateCommand()
        {
            // Authorization is checked before any setting, so an unauthorized caller fails
            // whatever else is configured.
            ApiAuthorizer.Authorize(ClassAuthorization.Tea2PlusDefineDynamicDataIdentifierRequest);

            if (Connection == null)
                throw log.Fatal(new InvalidOperationException("Connection must not be null."));

            if (executable.Node == null)
                throw log.Fatal(new InvalidOperationException("Node must not be null."));

            // Only the range 0xF200 to 0xF3FF passes. For example, 0xF1FF and 0xF400 are rejected
            // while 0xF200 and 0xF3FF are accepted, and a DDDID that was never set stays 0 and
            // fails here.
            if (executable.dddid < 0xF200 || executable.dddid > 0xF3FF)
                throw log.Fatal(new InvalidOperationException("DDDID must be in the range 0XF200 - 0XF3FF."));

            // A null list and null entries are skipped. Every other entry needs a parameter
            // definition and a binding that gives either a DID binding or an address binding.
            if (executable.RangedParameter != null) { // Some DDDIDs are without RP
                foreach (var p in executable.RangedParameter) {
                    if (p != null) {
                        if (p.Parameter.HasDefinition == false)
                            throw log.Fatal(new InvalidOperationException("Define dynamic parameter requires Parameter Definition."));
                        if (p.Parameter.ParameterBinding == null || (p.Parameter.ParameterBinding.GetDIDBinding() == null && p.Parameter.ParameterBinding.GetAddressBinding() == null))
                            throw log.Fatal(new InvalidOperationException("Define dynamic parameter requires Parameter Bindings."));
                    }
                }
            }

            // This is the same type test SecuritySource uses, so a command that passes has a
            // security source for the task to receive.
            if (executable.dataSources.OfType<ISecuritySource>().Any() == false)
                throw log.Fatal(new InvalidOperationException("There must be a security datasource."));

            return;
        }

        /// <summary>
        /// The ISO 15765-8 connection to the node. This can be a connection to a vehicle
        /// or any other point on the network.
        /// </summary>
        public IConnection Connection {
            get => executable.Connection;
            set => executable.Connection = value;
        }
        /// <summary>
        /// Getter-only; it returns the executable's live list, so additions take effect on the next
        /// run.
        /// </summary>
        public IList<IDataSource> DataSources {
            get { return executable.dataSources; }
        }
        public ushort DDDID {
            get { return executable.dddid; }
            set { executable.dddid = value; }
        }
        public List<DefineDynamicDataIdentifierRequest.RangedParameter> RangedParameter {
            get { return executable.RangedParameter; }
        }
        /// <summary>
        /// The explicit interface setter narrows to the TEA2+ fingerprint type. Any other
        /// IFingerprint, and also null, throws ArgumentException, while the public Fingerprint
        /// setter below accepts null.
        /// </summary>
        IFingerprint IFingerprintable.Fingerprint { get => Fingerprint; set => Fingerprint = value as Tea2Plus.Entities.Fingerprint ?? throw log.Fatal(new ArgumentException("Tea2Plus.Fingerprint expected.")); }
        /// <summary>
        /// Stored on the executable and handed to the task as is; ValidateCommand does not check
        /// it.
        /// </summary>
        public Tea2Plus.Entities.Fingerprint Fingerprint { 
            get { return executable.fingerprint; }
            set { executable.fingerprint = value; }
        }
    }
}
