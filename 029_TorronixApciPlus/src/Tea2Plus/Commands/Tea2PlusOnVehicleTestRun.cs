/*
 * Wraps one on-vehicle test run as a command object. The caller sets the connection, node, test,
 * fingerprint, priority and data sources, then calls ExecuteAsync. ExecuteAsync validates that
 * setup, logs the inputs and hands the nested Executable to the Executor. The Executable builds an
 * OnVehicleTestRunTask on a thread-pool task, signals that the task exists, and drives it to a
 * result. Completion is logged whatever the outcome. Stop works only once that task has been
 * created, so configuration must come first, then ExecuteAsync, then any Stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRun;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    public class Tea2PlusOnVehicleTestRun : IFingerprintable, IMonitorable, ICommand {
        /// <summary>
        /// Two logs are kept apart: APILog records the API-level trace of inputs, outputs and
        /// exceptions, while log records constructor, method and error entries for this type.
        /// </summary>
        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusOnVehicleTestRun)));

        ////////////////
        // Construction

        public Tea2PlusOnVehicleTestRun() {
            // The disposable returned by Constructor() lives until the end of the constructor, so
            // the log entry covers the whole Init call.
            using var _ = log.privateLog.Constructor();
            Init(null);
        }

        public Tea2PlusOnVehicleTestRun(IConnection connection) {
            using var _ = log.privateLog.Constructor();
            Init(connection);
        }

        /// <summary>
        /// Both constructors share this. Executable must exist before the Executor is built from it
        /// and before Connection is set, because the Connection setter writes straight into
        /// executable.
        /// </summary>
        private void Init(IConnection connection) {
            executable = new Executable();
            executor = new Executor<IOnVehicleTestRunResults, AsyncStartResult>(executable);
            Connection = connection;
        }

        /////////////////////
        // ICommand interface

        public IList<IDataSource> DataSources => executable.dataSources;

        public IConnection Connection {
            get => executable.Connection;
            set => executable.Connection = value;
        }

        public TimeMonitor Monitor => executor.Monitor;
        public void SetNode(INode node) {
            if (node == null) throw log.Error(new ArgumentNullException(nameof(node)));
            var tea2PlusNode = node as Tea2PlusNode ?? throw log.Error(new ArgumentException("Must be a Tea2PlusNode", nameof(node)));
            // Stores the result of Clone rather than the caller's instance.
            executable.node = (Tea2PlusNode)tea2PlusNode.Clone();
        }


        /////////////////
        // public methods

        public Tea2PlusOnVehicleTest Test {
            get => executable.test;
            set {
                if (value == null) throw log.Error(new ArgumentNullException(nameof(value)));
                // A null Input is accepted, but a non-null Input without a value is rejected.
                if (value.Input != null && !value.Input.HasValue) throw log.Error(new ArgumentException("Property Input must have value.", nameof(value)));
                executable.test = value;
            }
        }

        private void LogInput(string callingMethod) {
            LogApi(callingMethod + ": {0}: {1}", "Node", GetNodeString());
            LogApi("     Test: {0}", GetTestInputString());
            LogApi("     Fingerprint: {0}", Fingerprint.MaybeNull());
            LogApi("     DataSources: [{0}]", DataSources.Select(d => d.GetDescription()).Format());
        }

        private string GetTestInputString() {
            return string.Format("{0}, InputXML=[{1}]",
            executable.test.Id.Code, GetValueXml(executable.test.Input));
        }

        /// <summary>
        /// The checks run in order: null, no value, not exportable, then size. A DataSize of 4096
        /// gives "Value too large to be logged.", while 4095 is exported and printed.
        /// </summary>
        private static string GetValueXml(IValueRecord input) {
            if (input == null) return "null";
            if (!input.HasValue) return "No value";
            if (input is not IImportExportParameterValueRecord exportableInput) return "Not exportable";
            if (input.DataSize > 4095) {
                return "Value too large to be logged.";
            }
            return exportableInput.ExportValueItem().ToString();
        }

        internal static void LogOutput(string callingMethod, IOnVehicleTestRunResults result) {
            LogApi("{0}: {1}", callingMethod, GetTestOutputString(result));
        }

        private static string GetTestOutputString(IOnVehicleTestRunResults result) {
            // Only a result with exactly one item is described. A count of 0 or 2 logs "null".
            var resultItem = result.Count == 1 ? result[0] : null;
            if (resultItem == null) return "null";
            return string.Format("{0},{1} ExecutionStatus={2}, OutputXML=[{3}]",
                resultItem.Id.Code, GetAsyncStartString(resultItem.AsyncStartResult), resultItem.TestExecutionStatus, GetValueXml(resultItem.Output));
        }

        private static string GetAsyncStartString(AsyncStartResult startResult) {
            // An empty string leaves the async start part out of the output line entirely.
            if (startResult == null) return "";
            return string.Format(" (AsyncStartStatus={0}, AsyncStartOutpuXML=[{1}])", startResult.Status, GetValueXml(startResult.Output));
        }

        private string GetNodeString() {
            if (executable.node == null) return "none";
            return executable.node.ToLongString();
        }

        internal static void LogApi(string format, params object[] args) {
            BothLogs.TryLog(() => APILog.API(format, args));
        }

        internal static void LogException(string callingMethod, Exception exception) {
            LogApi("{0}: Exception: {1}", callingMethod, exception);
        }

        public Task<IOnVehicleTestRunResults> ExecuteAsync(IProgress<TestRunProgress> progress, CancellationToken cancellationToken) {
            try {
                // This flag is set before ValidateCommand, so on this path the manual-stop check
                // in ValidateCommand cannot throw.
                executeAsync = true;
                ValidateCommand();
                var progressAdapter = new ProgressAdapter<TestRunProgress>(progress, ProgressMapper);
                LogInput("Tea2PlusOnVehicleTestRun.ExecuteAsync");
                // The adapter receives (Progress, object) pairs from the run and turns them into
                // TestRunProgress through ProgressMapper before they reach the caller's progress.
                return executor.RunAsync<Progress>(cancellationToken, progressAdapter);
            } catch (Exception exception) {
                LogException("Tea2PlusOnVehicleTestRun.ExecuteAsync", exception);
                // Rethrows with the original stack after the exception has been written to the API
                // log.
                throw;
            }
        }

        public Task<IOnVehicleTestRunResults> ExecuteAsync(IProgress<TestRunProgress> progress) {
            // Passing default means a token that is never cancelled.
            return ExecuteAsync(progress, default);
        }

        public Task<IOnVehicleTestRunResults> ExecuteAsync(CancellationToken cancellationToken) {
            return ExecuteAsync(null, cancellationToken);
        }

        public Task<IOnVehicleTestRunResults> ExecuteAsync() {
            return ExecuteAsync(null, default);
        }

        /// <summary>
        /// If the attached data is not an AsyncStartResult, the mapped progress carries null for it
        /// and keeps only the basis points.
        /// </summary>
        private static TestRunProgress ProgressMapper((Progress, object) touple) {
            var (progress, data) = touple;

            var asyncStartResult = data as AsyncStartResult;
            return new TestRunProgress(progress.BasisPoints, asyncStartResult);
        }

        public void Stop() {
            // The log entry is made under the name "StopAsync", even though this method is
            // synchronous.
            using var _ = log.privateLog.Method("StopAsync");
            executable.Stop();
        }

        public int Priority {
            get => executable.Priority;
            set => executable.Priority = value;            
        }

        IFingerprint IFingerprintable.Fingerprint {
            get => Fingerprint;
            // Any IFingerprint that is not this library's Fingerprint type is rejected as fatal,
            // including null.
            set => Fingerprint = value as Fingerprint ?? throw log.Fatal(new ArgumentException("Tea2Plus.Fingerprint expected."));
        }
        public Fingerprint Fingerprint {
            get => executable.Fingerprint;
            set => executable.Fingerprint = value;            
        }

        ///////////////////
        // internal members

        internal Executable executable;
        private Executor<IOnVehicleTestRunResults, AsyncStartResult> executor;
        private bool executeAsync;

        private void ValidateCommand() {
            // A missing connection is logged as fatal. Every other failed precondition is logged
            // as an error.
            if (Connection == null) throw log.Fatal(new InvalidOperationException("Connection must not be null."));
            if (executable.node == null) throw log.Error(new InvalidOperationException("Node must not be null."));
            if (executable.node.NodeName == null) throw log.Error(new InvalidOperationException("Node name in node must not be null."));
            if (executable.node.MswPartnumber == null) throw log.Error(new InvalidOperationException("Msw partnumber in node must not be null."));
            // An empty MSW part number is rejected separately from a null one.
            if (executable.node.MswPartnumber == string.Empty) throw log.Error(new InvalidOperationException("Msw partnumber in node must not be empty."));
            if (!executeAsync && !Test.IsAutomaticStop) throw log.Error(new InvalidOperationException("Manual stop tests must be executed asynchronously"));
            // A test bound to a nonzero access level needs an ISecuritySource among DataSources.
            // Level 0 runs without one.
            if (executable.test.Binding.AccessLevel != 0 && executable.SecuritySource == null) throw log.Error(new InvalidOperationException("Security data source is required for security access"));
        }

        internal class Executable : IExecutable<IOnVehicleTestRunResults, AsyncStartResult> {
            private Executor<IOnVehicleTestRunResults, AsyncStartResult> executor;
            internal readonly IList<IDataSource> dataSources = new List<IDataSource>();
            internal Tea2PlusNode node;
            internal Tea2PlusOnVehicleTest test;
            /// <summary>
            /// Starts unsignalled and is set once per run, right after the task is built. Nothing
            /// here resets it.
            /// </summary>
            internal ManualResetEvent taskCreated = new(false);
            /// <summary>
            /// This is how long Stop waits for the task to appear before giving up.
            /// </summary>
            internal int WaitForCreationTimeoutMs = 1000;
            /// <summary>
            /// When true, the task's continueAfterStartRoutine event is reset before the task is
            /// driven.
            /// </summary>
            internal bool shallTaskHaltAfterStartRoutine;
            internal Fingerprint Fingerprint {
                get;
                set;
            }

            public Executor<IOnVehicleTestRunResults, AsyncStartResult> Executor {
                set => executor = value;
            }

            /// <summary>
            /// Returns the first data source that implements ISecuritySource, or null if there is
            /// none.
            /// </summary>
            internal ISecuritySource SecuritySource => dataSources.FirstOrDefault(d => d is ISecuritySource) as ISecuritySource;

            public Task<IOnVehicleTestRunResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null) {
                // The token is also passed to Task.Run, so a token cancelled before the delegate
                // starts cancels the task without running the body.
                return System.Threading.Tasks.Task.Run(() => {
                    IOnVehicleTestRunResults result = null;
                    Exception exception = null;
                    try {
                        cancellationToken.ThrowIfCancellationRequested();
                        var iso14229 = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection);
                        // Monitor timing is taken from the executor, so that field must already
                        // have been assigned through the Executor property.
                        Task = new OnVehicleTestRunTask(iso14229, ConnectionToAddress<TesterAddress>.Instance.Get(Connection), node, test, SecuritySource, Priority, Fingerprint) {
                            TimeMonitor = executor.Monitor
                        };
                        // The event is set only after the Task property holds the new task, so a
                        // waiting Stop never sees it as null.
                        taskCreated.Set();
                        if (shallTaskHaltAfterStartRoutine) {
                            Task.continueAfterStartRoutine.Reset();
                        }
                        // The progress is cast to ProgressAdapter. Any other IProgress
                        // implementation reaches the driver as null.
                        using (var taskDriver = new TaskDriver<TestRunProgress>(Task, cancellationToken, progress as ProgressAdapter<TestRunProgress>)) {
                            taskDriver.Execute();
                            result = Task.GetResult();
                        }
                        return result;
                    } catch (Exception exception_) {
                        exception = exception_;
                        throw;
                    } finally {
                        // This runs on success, failure and cancellation alike, so every run
                        // leaves one completion entry.
                        LogCompletion(cancellationToken.IsCancellationRequested, exception, result);
                    }
                }, cancellationToken);
            }

            public IConnection Connection { get; set; }

            public int Priority { get; set; }

            public void Stop() {
                // Called before ExecuteAsync has built the task, Stop blocks for up to
                // WaitForCreationTimeoutMs (1000 ms by default) and then throws.
                if (!taskCreated.WaitOne(WaitForCreationTimeoutMs, false)) throw log.Error(new InvalidOperationException("Stop must not be called before ExecuteAsync."));
                Task.Stop();
            }

            public string OnVehicleTestParameterCode { get; set; }

            public OnVehicleTestRunTask Task { get; set; }

            /// <summary>
            /// Precedence is cancellation first, then exception, then results. A cancelled run that
            /// also threw is logged only as cancelled. A run with no result and no exception logs
            /// nothing.
            /// </summary>
            private void LogCompletion(bool isCancelled, Exception exception, IOnVehicleTestRunResults results) {
                try {
                    if (isCancelled) {
                        LogApi("Tea2PlusOnVehicleTestRun.Completion: Cancelled");
                    } else if (exception != null) {
                        LogException("Tea2PlusOnVehicleTestRun.Completion", exception);
                    } else if (results != null) {
                        LogOutput("Tea2PlusOnVehicleTestRun.Completion", results);
                    }
                } catch {
                    // do not let any logging exception leak out of the task execution
                }
            }
        }
    }
}
