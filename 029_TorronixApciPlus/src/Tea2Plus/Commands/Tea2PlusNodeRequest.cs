/*
 * Runs a node discovery request over a connection and returns the nodes found, with progress
 * reports and cancellation. The public class only holds settings in a private Executable and hands
 * that object to a generic Executor. ExecuteAsync checks the caption flags, wraps the caller's
 * progress with ProgressMapper, logs the inputs and starts the executor. The Executable then runs
 * on the thread pool: it fetches the ISO 14229 layer for the connection, ends that connection's
 * session pump and drives a NodeRequestTask to its end. Inputs are logged before the run, and the
 * outcome is logged in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.NodeRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2Plus.Commands {
    /// <summary>
    /// Every public setting passes straight through to the Executable, so the running task reads
    /// the same object that callers configure.
    /// </summary>
    public class Tea2PlusNodeRequest : IMonitorable, ICommand, IDisposable {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusNodeRequest)));
        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
        /// <summary>
        /// Holds all request state; the executor wraps this same instance, so it must exist before
        /// the executor is built, and Init keeps that order.
        /// </summary>
        private Executable executable;
        private Executor<INodeResults, List<INode>> executor;

        public Tea2PlusNodeRequest() {
            using (log.privateLog.Constructor()) {
                // Both constructors go through Init, so the executable, the executor and the
                // default properties are created in one place; a null connection is accepted here.
                Init(null);
            }
        }

        public Tea2PlusNodeRequest(IConnection connection) {
            using (log.privateLog.Constructor()) {
                Init(connection);
            }
        }

        private void Init(IConnection connection) {
            executable = new Executable();
            // Built after executable because the Executor takes it as its constructor argument.
            executor = new Executor<INodeResults, List<INode>>(executable);

            Connection = connection;
            Properties = new NodeRequestProperties(NodeProperties.AllExceptCaptionsAndBuildId);
        }

        #region Properties

        public IConnection Connection {
            get { return executable.Connection; }
            set { executable.Connection = value; }
        }

        public int Priority {
            get { return executable.Priority; }
            set { executable.Priority = value; }
        }

        public NodeRequestProperties Properties {
            get { return executable.Properties; }
            set { executable.Properties = value; }
        }

        public INodeRequestFilter Filter {
            get { return executable.NodeFilter; }
            set { executable.NodeFilter = value; }
        }

        /// <summary>
        /// This is the Executable's own list, not a copy, so entries added here are what the run
        /// searches; disposing this request clears it.
        /// </summary>
        public IList<IDataSource> DataSources => executable.DataSources;

        /// <summary>
        /// Resolved on each read by scanning DataSources, so ValidateCommand sees the list as it is
        /// at call time.
        /// </summary>
        private INodeNameCaptionSource NodeNameCaptionSource => executable.NodeNameCaptionSource;
        private IComponentCaptionDataSource ComponentCaptionSource => executable.ComponentCaptionSource;

        #endregion

        public override string ToString() {
            if (Connection != null)
                return $"Tea2PlusNodeRequest [{Connection}]";
            return "Tea2PlusNodeRequest";
        }

        private static void LogOutput(string callingMethod, INodeResults result) {
            // Starts empty, so a null result or one that is not a NodeResults is logged as zero
            // nodes instead of failing.
            var loggedNodes = Array.Empty<string>();
            var res = result as NodeResults;
            if (res != null)
                loggedNodes = res.Select((Tea2PlusNode n) => $"({n.ToLongString()})")
                                 .ToArray();
            LogApi("{0}: {1}", callingMethod, ApiLogger.FormatWithCount("nodes", loggedNodes));
        }

        private void LogInput(string callingMethod) {
            LogApi(callingMethod + ":");
            LogApi("     Properties: [{0}]", executable.Properties.Flags);
            LogApi("     Filter: {0}", ApiLogger.MaybeNull(executable.NodeFilter));
            // The d?. form turns a null entry into a null description instead of throwing.
            LogApi("     DataSources: [{0}]", ApiLogger.Format(DataSources.Select(d => d?.GetDescription())));
            LogApi("     Connection: {0}", ApiLogger.MaybeNull(Connection));
        }

        private static void LogApi(string format, params object[] args) {
            BothLogs.TryLog(() => { APILog.API(format, args); });
        }

        public Task<INodeResults> ExecuteAsync(IProgress<NodeRequestProgress> progress, CancellationToken cancellationToken) {
            try {
                // Validation runs before logging and before the executor starts, so a missing
                // caption source fails synchronously and never reaches the completion log.
                ValidateCommand();

                var adaptedProgress = new ProgressAdapter<NodeRequestProgress>(progress, ProgressMapper);

                LogInput("Tea2PlusNodeRequest.ExecuteAsync");
                return executor.RunAsync(cancellationToken, adaptedProgress);
            } catch (Exception exception) {
                LogApi("Tea2PlusNodeRequest.ExecuteAsync: Exception: {0}", exception);
                throw;
            }
        }

        public Task<INodeResults> ExecuteAsync(IProgress<NodeRequestProgress> progress) {
            return ExecuteAsync(progress, default(CancellationToken));
        }

        public Task<INodeResults> ExecuteAsync(CancellationToken cancellationToken) {
            return ExecuteAsync((IProgress<NodeRequestProgress>)null, cancellationToken);
        }

        /// <summary>
        /// The shorter overloads forward to the full form with a null progress or a default token,
        /// which can never be cancelled.
        /// </summary>
        public Task<INodeResults> ExecuteAsync() {
            return ExecuteAsync((IProgress<NodeRequestProgress>)null, default(CancellationToken));
        }

        /// <summary>
        /// Turns the executor's (Progress, results) pair into the public progress type; results
        /// that are not a List&lt;INode&gt; become null instead of throwing.
        /// </summary>
        private static NodeRequestProgress ProgressMapper((Progress progress, object results) touple) {
            var percentage = touple.progress.Percentage;

            return new NodeRequestProgress(touple.results as List<INode>, percentage);
        }

        /// <summary>
        /// Holds the settings the run reads and performs the run itself; the executor field, filled
        /// only through the Executor setter, supplies the TimeMonitor given to the task.
        /// </summary>
        private sealed class Executable : IExecutable<INodeResults, List<INode>>, IDisposable {
            internal readonly IList<IDataSource> DataSources = new List<IDataSource>();
            internal INodeRequestFilter NodeFilter;
            internal NodeRequestProperties Properties = new NodeRequestProperties(NodeProperties.AllExceptCaptionsAndBuildId);
            private Executor<INodeResults, List<INode>> executor;

            public Executor<INodeResults, List<INode>> Executor { set => executor = value; }

            public Task<INodeResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null) {
                // Because the token is also passed to Task.Run, an already cancelled token leaves
                // the delegate unrun and no completion is logged; the check inside covers
                // cancellation between scheduling and start.
                return Task.Run(() => {
                    INodeResults nodeResults = null;
                    Exception taskException = null;
                    try {
                        cancellationToken.ThrowIfCancellationRequested();
                        var iso14229 = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection);
                        if (iso14229 == null)
                            throw new InvalidOperationException("Failed to get ISO14229 application layer for connection.");
                        // The session pump for this connection is ended before the node request
                        // task starts using the ISO 14229 layer.
                        Tea2PlusContext.SessionManager.SessionCoordinators[Connection].EnsurePumpIsEnded();
                        // All settings are read once here, so changes made after the run starts do
                        // not affect it.
                        var nodeRequestTask = new NodeRequestTask(iso14229, ConnectionToAddress<TesterAddress>.Instance.Get(Connection), NodeNameCaptionSource,
                            ComponentCaptionSource, HardwareInformationSource, SoftwareInformationSource, Properties, NodeFilter, Priority) { TimeMonitor = executor.Monitor };

                        using (var taskDriver = new TaskDriver<NodeRequestProgress>(nodeRequestTask, cancellationToken,
                            progress as ProgressAdapter<NodeRequestProgress>)) {
                            // Execute blocks this pool thread until the task finishes or the token
                            // stops it; the result is read only after that.
                            taskDriver.Execute();

                            nodeResults = nodeRequestTask.GetResult();
                        }
                    } catch (Exception exception) {
                        // Kept so the finally block can report it; the rethrow still faults the
                        // returned Task.
                        taskException = exception;
                        throw;
                    } finally {
                        // Runs for success, failure and cancellation alike.
                        LogCompletion(cancellationToken.IsCancellationRequested, taskException, nodeResults);
                    }
                    return nodeResults;
                }, cancellationToken);
            }

            public IConnection Connection { get; set; }
            public int Priority { get; set; }

            private void LogCompletion(bool isCancelled, Exception exception, INodeResults results) {
                try {
                    // Cancellation is tested first, so a failure after a cancel request is logged
                    // as Cancelled, and a run that returns null without an error logs nothing.
                    if (isCancelled)
                        LogApi("Tea2PlusNodeRequest.Completion: Cancelled");
                    else if (exception != null)
                        LogApi("Tea2PlusNodeRequest.Completion: Error: {0}", exception.Message);
                    else if (results != null)
                        LogOutput("Tea2PlusNodeRequest.Completion", results);
                } catch {
                    // ignored
                }
            }

            /// <summary>
            /// Each source getter returns the first list entry that implements its interface; later
            /// entries of the same kind are ignored, and one object implementing several interfaces
            /// fills several roles.
            /// </summary>
            public INodeNameCaptionSource NodeNameCaptionSource =>
                DataSources.FirstOrDefault(d => d is INodeNameCaptionSource) as INodeNameCaptionSource;


            public IComponentCaptionDataSource ComponentCaptionSource =>
                DataSources.FirstOrDefault(d => d is IComponentCaptionDataSource) as IComponentCaptionDataSource;

            public IHardwareInformationSource HardwareInformationSource =>
                DataSources.FirstOrDefault(d => d is IHardwareInformationSource) as IHardwareInformationSource;

            public ISoftwareInformationSource SoftwareInformationSource =>
                DataSources.FirstOrDefault(d => d is ISoftwareInformationSource) as ISoftwareInformationSource;

            #region IDisposable

            /// <summary>
            /// Clears the shared DataSources list whatever the disposing flag, including when
            /// called from the finalizer.
            /// </summary>
            private void Dispose(bool disposing) {
                DataSources.Clear();
            }

            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            ~Executable() {
                Dispose(false);
            }

            #endregion
        }

        /// <summary>
        /// The same monitor is handed to each NodeRequestTask as its TimeMonitor, so callers can
        /// observe the timing of a run.
        /// </summary>
        public TimeMonitor Monitor => executor.Monitor;

        private void ValidateCommand() {
            // A bitwise test: a caption is requested when its flag bit is set, and in that case a
            // matching source must be present in DataSources.
            if ((executable.Properties.Flags & NodeProperties.NodeNameCaption) != 0 && NodeNameCaptionSource == null)
                throw log.Fatal(new InvalidOperationException("No node name data source defined."));

            if ((executable.Properties.Flags & NodeProperties.ComponentCaptions) != 0 && ComponentCaptionSource == null)
                throw log.Fatal(new InvalidOperationException("No Component Captions data source defined."));
        }

        #region IDisposable

        protected virtual void Dispose(bool disposing) {
            // Only the explicit Dispose path clears the executable's sources; the finalizer path
            // leaves this to the Executable's own finalizer.
            if (disposing)
                executable?.Dispose();
        }

        ~Tea2PlusNodeRequest() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
