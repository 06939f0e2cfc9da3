/*
 * Returns an ECU node to normal mode over its APCI communication channel, as an asynchronous
 * command. Each constructor runs Init, which builds an inner Executable holding connection, node
 * and priority, and wraps it in an Executor. The public properties read and write through that
 * Executable. ExecuteAsync requires Connection and Node to be set first. It validates them, wraps
 * the caller's progress, logs the call and hands off to Executor.RunAsync. The Executable does the
 * work on a pool thread and logs how the run ended.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.SetEcuNormalMode;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2 {
    public class SetEcuNormalMode : ICommand {
        /// <summary>
        /// This shared API log traces calls and completions. The second, class-typed log holds
        /// constructor scopes and validation or argument errors.
        /// </summary>
        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(SetEcuNormalMode)));

        /// <summary>
        /// The Connection, Node and Priority properties forward to this object, so it must exist
        /// before any of those setters runs.
        /// </summary>
        private Executable executable;

        public SetEcuNormalMode() {
            using (log.privateLog.Constructor()) {
                Init(connection: null, node: null);
            }
        }

        public SetEcuNormalMode(IConnection connection) {
            using (log.privateLog.Constructor()) {
                Init(connection, node: null);
            }
        }

        public SetEcuNormalMode(INode node) {
            using (log.privateLog.Constructor()) {
                Init(connection: null, node);
            }
        }

        public SetEcuNormalMode(IConnection connection, INode node) {
            using (log.privateLog.Constructor()) {
                Init(connection, node);
            }
        }

        /// <summary>
        /// The Executable is created before Connection or Node is assigned, because both setters
        /// write into it. A null argument is skipped and leaves that field unset until assigned
        /// later.
        /// </summary>
        private void Init(IConnection connection, INode node) {
            executable = new Executable();
            Executor = new Executor<ISetEcuNormalModeResults, INode>(executable);
            if (connection != null) {
                Connection = connection;
            }
            if (node != null) {
                Node = node;
            }
        }

        /// <summary>
        /// This runs synchronously inside ExecuteAsync. A missing connection or node therefore
        /// throws straight to the caller instead of producing a faulted task.
        /// </summary>
        private void ValidateCommand() {
            if (executable.Connection == null) {
                throw log.Fatal(new InvalidOperationException("Connection must not be null."));
            }
            if (executable.Node == null) {
                throw log.Fatal(new InvalidOperationException("Node must not be null."));
            }
        }
        public Task<ISetEcuNormalModeResults> ExecuteAsync(IProgress<SetEcuNormalModeProgress> progress, CancellationToken cancellationToken)
        {
            try
            {
                ValidateCommand();
                // The executor reports (Progress, object) tuples, and the adapter turns each into
                // the public progress type through ProgressMapper.
                var convertedProgress = new ProgressAdapter<SetEcuNormalModeProgress>(progress, ProgressMapper);
                BothLogs.TryLog(() => APILog.API("SetEcuNormalRequest.ExecuteAsync: Node:{0}", executable.Node));
                return Executor.RunAsync(cancellationToken, convertedProgress);
            }
            catch (Exception ex)
            {
                // This only sees exceptions raised before the task is returned, such as validation
                // failures. The exception is logged and rethrown unchanged.
                BothLogs.TryLog(() => APILog.API("SetEcuNormalRequest.ExecuteAsync: Exception:{0}", ex));
                throw;
            }
        }

        public Task<ISetEcuNormalModeResults> ExecuteAsync(IProgress<SetEcuNormalModeProgress> progress) {
            return ExecuteAsync(progress, CancellationToken.None);
        }

        public Task<ISetEcuNormalModeResults> ExecuteAsync(CancellationToken cancellationToken) {
            return ExecuteAsync( (IProgress<SetEcuNormalModeProgress>)null, cancellationToken);
        }

        public Task<ISetEcuNormalModeResults> ExecuteAsync() {
            return ExecuteAsync( (IProgress<SetEcuNormalModeProgress>)null, CancellationToken.None);
        }

        /// <summary>
        /// A null Progress in the tuple maps to 0 percent, and the tuple's second item is ignored.
        /// </summary>
        private static SetEcuNormalModeProgress ProgressMapper((Progress, object) touple) {
            return new SetEcuNormalModeProgress(touple.Item1?.Percentage ?? 0);
        }

        public int Priority {
            get { return executable.Priority; }
            set { executable.Priority = value; }
        }

        public IConnection Connection {
            get { return executable.Connection; }
            set { executable.Connection = value; }
        }

        public INode Node {
            get {
                return executable.Node;
            }
            set {
                SetNode(value);
            }
        }
        /// <summary>
        /// A node that is not a Tea2Node is rejected with an ArgumentException. The command keeps
        /// the result of Clone, not the caller's instance.
        /// </summary>
        public void SetNode(INode node) {
            if (node is not Tea2Node tea2Node) {
                throw log.Error(new ArgumentException("Node is not Tea2Node"));
            }

            executable.Node = (Tea2Node)tea2Node.Clone();
        }

        public Executor<ISetEcuNormalModeResults, INode> Executor { get; set; }

        //*******************************************

        private sealed class Executable : IExecutable<ISetEcuNormalModeResults, INode>
        {
            private Executor<ISetEcuNormalModeResults, INode> executor;
            public Task<ISetEcuNormalModeResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
            {
                // Passing the token to Task.Run means a token cancelled before start gives a
                // cancelled task without running the body. The check inside covers cancellation
                // between scheduling and start.
                return Task.Run<ISetEcuNormalModeResults>(() => {
                    Exception ex = null;
                    SetEcuNormalModeResults result = null;
                    try {
                        cancellationToken.ThrowIfCancellationRequested();

                        // Reports are sent only when the progress object is the adapter built in
                        // the outer ExecuteAsync. Any other IProgress receives nothing.
                        var progressAdapter = progress as ProgressAdapter<SetEcuNormalModeProgress>;
                        progressAdapter?.Report((new Progress(1), null));

                        var comms = Tea2PlusContext.CommunicationBroker.GetApciCommunication(Connection);
                        // The connection's own J1587 timing is used when its communication
                        // settings are SaeJ1587Settings; otherwise the library default timing
                        // applies.
                        var comProps = (Connection.Settings.CommunicationSettings is SaeJ1587Settings saeJ1587Settings)
                            ? saeJ1587Settings.TimingSettings.comProps
                            : ApciWrapper.Apci.SaeJ1587Timing.Default.comProps;
                        bool loginStatusUnknown;
                        // The node's Mid identifies the target ECU. The out flag is the only value
                        // carried into the result.
                        comms.SetEcuNormalMode(Node.Mid, comProps, out loginStatusUnknown);

                        progressAdapter?.Report((new Progress(100), null));

                        result = new SetEcuNormalModeResults(loginStatusUnknown);
                    }
                    catch (Exception caughtEx)
                    {
                        // The exception is kept for the completion log and then rethrown, so the
                        // returned task faults with the original exception.
                        ex = caughtEx;
                        throw;
                    }
                    finally
                    {
                        // This runs after success, failure and cancellation alike. Cancellation is
                        // checked first, so a fault that happens after the token was cancelled is
                        // logged as cancelled.
                        LogCompletion(cancellationToken.IsCancellationRequested,ex, result);
                    }
                    return result;
                }, cancellationToken);
            }
            /// <summary>
            /// At most one line is written: cancelled takes precedence over error, and error over
            /// result. Any logging exception is swallowed so it cannot replace the task's real
            /// outcome.
            /// </summary>
            public void LogCompletion(bool isCancelled, Exception exception, SetEcuNormalModeResults setEcuNormalModeResults)
            {
                try
                {
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() => APILog.API("SetEcuNormalMode.Completion: Cancelled"));
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(()=> APILog.API("SetEcuNormalMode.Completion: Error: {0}", exception));
                    }
                    else if (setEcuNormalModeResults != null)
                    {
                        BothLogs.TryLog(()=> APILog.API("SetEcuNormalMode.Completion: Result LoginStatusUnknown:{0}", setEcuNormalModeResults.LoginStatusUnknown));
                    }
                }
                catch { }
            }
            public Torronix.ApciPlus.Utilities.Async.Executor<ISetEcuNormalModeResults, Torronix.ApciPlus.Architecture.Entities.INode> Executor {
                set {
                    executor = value;
                }
            }
            /// <summary>
            /// These are set through the outer command's properties. Node is held as a Tea2Node so
            /// that its Mid is available to the communication call.
            /// </summary>
            public int Priority { get;  set; }
            internal IConnection Connection;
            internal Tea2Node Node;
        }
    }
}
