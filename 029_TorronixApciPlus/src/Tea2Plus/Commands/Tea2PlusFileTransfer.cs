/*
 * Runs a Tea2Plus file transfer as an asynchronous command. Callers set a connection, a node, a
 * file specification and optional control settings, then call ExecuteAsync. Every setting lives on
 * a private Executable, which the generic Executor runs; the public properties only forward to it.
 * ExecuteAsync checks the settings, writes them to the API log and gives the executor a progress
 * adapter. On a pool thread the Executable then reserves the connection's session coordinator,
 * runs a FileTransferTask through a TaskDriver, logs how the run ended and releases the
 * reservation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Architecture.Commands.FileTransfer;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Tea2Plus.Commands.FileTransfer;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    /// <summary>
    /// Beyond the Executable and its Executor this class keeps no state, so every setting read
    /// during a run comes from the Executable.
    /// </summary>
    public class Tea2PlusFileTransfer : IMonitorable, ICommand, IDisposable
    {
        private static readonly BothLogs Log = new BothLogs(new DoubleLog(typeof(Tea2PlusFileTransfer)));
        /// <summary>
        /// The field is static, so every file transfer instance writes to the same API log channel.
        /// </summary>
        private static readonly BothLogs ApiLog = new BothLogs(new DoubleLog("API"));

        // executable
        private Executable executable;

        // executor
        private Executor<IFileTransferResults, object> executor;

        // Constructor
        public Tea2PlusFileTransfer()
        {
            using (Log.privateLog.Constructor())
            {
                Init();
            }
        }

        public Tea2PlusFileTransfer(IConnection connection)
        {
            using (Log.privateLog.Constructor())
            {
                Init();

                // This assignment goes through the property setter, so a null connection makes the
                // constructor throw after Init has already built the Executable.
                Connection = connection;
            }
        }

        // Common initialization
        private void Init()
        {
            // The Executable must exist before the Executor, which is built around it. Both are
            // created once per command and reused by every ExecuteAsync call.
            executable = new Executable(this);
            executor = new Executor<IFileTransferResults, object>(executable);
        }

        /// <summary>
        /// The priority of the request
        /// </summary>
        public int Priority
        {
            set => executable.Priority = value;
            get => executable.Priority;
        }

        /// <summary>
        /// The connection to use for the file transfer
        /// </summary>
        public IConnection Connection
        {
            get => executable.Connection;
            // Null is rejected here. The parameterless constructor still leaves the connection
            // null until this setter runs, which is why ValidateCommand checks it again.
            set => executable.Connection = value ?? throw Log.Fatal(new ArgumentNullException(nameof(Connection)));
        }

        /// <summary>
        /// The node to communicate to, Tea2Plus only has one node
        /// </summary>
        public void SetNode(INode node)
        {
            if (node is Tea2PlusNode tea2PlusNode)
            {
                // Only a Tea2PlusNode is accepted. The command stores the result of Clone rather
                // than the caller's instance.
                executable.Node = (Tea2PlusNode)tea2PlusNode.Clone();
            }
            else
            {
                throw Log.Error(new ArgumentException("Node is not Tea2PlusNode"));
            }
        }

        /// <summary>
        /// Flag to control if transfer of other files shall continue if a transfer fails
        /// </summary>
        public bool AbortOnFileError
        {
            get => executable.AbortOnFileError;
            set => executable.AbortOnFileError = value;
        }

        /// <summary>
        /// The specification of which files to transfer
        /// </summary>
        public IFileTransferSpecification Specification
        {
            get => executable.Specification;
            // Only a null specification is rejected here. A null or empty file list is caught
            // later, by ValidateCommand, when the command executes.
            set => executable.Specification = value ?? throw Log.Fatal(new ArgumentNullException(nameof(Specification)));
        }

        /// <summary>
        /// Does two things:
        /// 1) Control the flow/behavior of the the transfer by customizing messages and timings
        /// 2) Execute actions to perform before and/or after every transfer, such as PreparePartialSwap and ActivatePartialSwap
        /// </summary>
        public IFileTransferControl Control
        {
            // Control is never null: the Executable starts with a default instance and this setter
            // rejects null. LogInputsToApiLog therefore reads Control members without a check.
            set => executable.Control = value ?? throw Log.Fatal(new ArgumentNullException(nameof(Control)));
            get => executable.Control;
        }

        /// <summary>
        /// Start the request
        /// </summary>
        public Task<IFileTransferResults> ExecuteAsync(
            IProgress<FileTransferProgress> progress,
            CancellationToken cancellationToken)
        {
            try
            {
                // Validation and input logging run synchronously, so a missing setting throws from
                // this call itself rather than through the returned task. The catch writes the
                // message to the API log and rethrows.
                ValidateCommand();

                // The adapter is built even when progress is null. ProgressMapper turns the
                // executor's (Progress, object) reports into FileTransferProgress.
                var protectedProgress = new ProgressAdapter<FileTransferProgress>(progress, ProgressMapper);

                LogInputsToApiLog(nameof(Tea2PlusFileTransfer) + "." + nameof(ExecuteAsync));

                // Errors raised while the transfer runs are not seen by this catch. They fault the
                // returned task and are logged by LogCompletion.
                return executor.RunAsync(cancellationToken, protectedProgress);
            }
            catch (Exception ex)
            {
                WriteApiLog($"{nameof(Tea2PlusFileTransfer)}.{nameof(ExecuteAsync)}: Error: {{0}}", ex.Message);
                throw;
            }
        }

        public Task<IFileTransferResults> ExecuteAsync(IProgress<FileTransferProgress> progress)
        {
            return ExecuteAsync(progress, default);
        }

        public Task<IFileTransferResults> ExecuteAsync(CancellationToken cancellationToken)
        {
            return ExecuteAsync(null, cancellationToken);
        }

        public Task<IFileTransferResults> ExecuteAsync()
        {
            return ExecuteAsync(null, default);
        }

        /// <summary>
        /// Only the progress's basis points are kept; the tuple's second element is ignored.
        /// </summary>
        private static FileTransferProgress ProgressMapper((Progress progress, object) touple)
        {
            return new FileTransferProgress(touple.progress.BasisPoints);
        }

        /// <summary>
        /// Checks run in this order and stop at the first failure: the specification, its file list
        /// (null and empty both fail), the node, then the connection. LogInputsToApiLog
        /// dereferences the node and the file list, so it relies on these checks passing first.
        /// </summary>
        private void ValidateCommand()
        {
            if (Specification == null)
            {
                throw Log.Fatal(new InvalidOperationException("Specification must not be null."));
            }
            if (Specification.Files == null || !Specification.Files.Any())
            {
                throw Log.Fatal(new InvalidOperationException("Specification must contain at least one file."));
            }
            if (executable.Node == null)
            {
                throw Log.Fatal(new InvalidOperationException("Node must not be null."));
            }
            if (Connection == null)
            {
                throw Log.Fatal(new InvalidOperationException("Connection must not be null."));
            }
        }

        public void Dispose()
        {
        }

        private static void WriteApiLog(string format, params object[] args)
        {
            BothLogs.TryLog(() => ApiLog.API(format, args));
        }

        private void LogInputsToApiLog(string callingMethod)
        {
            WriteApiLog(callingMethod + ":");
            // The node Id is rendered with ToHexString, and a null TcpIpForDoip is written as
            // "none".
            WriteApiLog("  Node:{0}, AbortOnFileError:{1}, UseDoip:{2}, TcpIpForDoipProgrammingStep:{3}.",
                executable.Node.Id.ToHexString(), AbortOnFileError, Control.UseDoip, Control.TcpIpForDoip?.ToString() ?? "none");
            WriteApiLog("  Connection: {0}", ApiLogger.MaybeNull(Connection));

            WriteApiLog("  Specification:");
            WriteApiLog("  [");
            foreach (var file in Specification.Files)
            {
                WriteApiLog("    File:");
                WriteApiLog("      Tester: \"{0}\"", file.TesterFilePath);
                WriteApiLog("      Server: \"{0}\"", file.ServerFilePath);
            }
            WriteApiLog("  ]");
        }

        /// <summary>
        /// Results are enumerated twice, once to count successes and once to list failures. An
        /// entry counts as successful only when its Error is null. For example, three results with
        /// one error log "2 files successfully transferred." followed by one failure line naming
        /// that file's tester and server paths.
        /// </summary>
        private static void LogOutputsToApiLog(string callingMethod, IFileTransferResults results)
        {
            WriteApiLog("{0}:", callingMethod);

            int countSucceeded = ((IEnumerable<IFileTransferEntityResult>)results).Count(r => r.Error == null);
            WriteApiLog("  {0} files successfully transferred.", countSucceeded);

            var failedTransfers = ((IEnumerable<IFileTransferEntityResult>)results).Where(r => r.Error != null);

            foreach (var failed in failedTransfers)
            {
                WriteApiLog("  Transfer of \"{0}\" to \"{1}\" failed.", failed.FileTransferEntity.TesterFilePath,
                    failed.FileTransferEntity.ServerFilePath);
            }
        }

        /// <summary>
        /// This is the executor's TimeMonitor, the same one the Executable hands to each
        /// FileTransferTask it creates.
        /// </summary>
        public TimeMonitor Monitor => executor.Monitor;

        /// <summary>
        /// Private runner driven by the Executor. The request field holds the outer command, which
        /// is used as the owner when reserving the connection and is passed to the task.
        /// </summary>
        private sealed class Executable : IExecutable<IFileTransferResults, object>
        {
            private readonly object request;

            private Executor<IFileTransferResults, object> executor;

            public Executable(object request)
            {
                this.request = request;
            }

            /// <summary>
            /// The property is write-only, but ExecuteAsync reads executor.Monitor, so it must be
            /// assigned before a run starts.
            /// </summary>
            public Executor<IFileTransferResults, object> Executor
            {
                set => executor = value;
            }

            public Tea2PlusNode Node { get; set; }
            public IConnection Connection;
            public bool AbortOnFileError { get; set; }
            public IFileTransferSpecification Specification { get; set; }
            public int Priority { get; set; }

            public IFileTransferControl Control { get; set; } = new FileTransferControl(false, null);

            private void ReserveConnection()
            {
                Tea2PlusContext.SessionManager.SessionCoordinators[Connection].Reserve(request);

            }

            private void UnreserveConnection()
            {
                Tea2PlusContext.SessionManager.SessionCoordinators[Connection].Unreserve(request);
            }

            /// <summary>
            /// Task.Run receives the cancellation token. If the token is already cancelled before
            /// the delegate starts, the reservation and the transfer are both skipped.
            /// </summary>
            public Task<IFileTransferResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
            {
                return Task.Run(() =>
                {
                    // The reservation is taken before the try block, so the finally only releases
                    // a reservation that was actually taken. If Reserve throws, nothing is logged
                    // or released.
                    ReserveConnection();

                    // Explicitly catch exceptions to be able to spy on them using a debugger
                    IFileTransferResults result = null;
                    Exception ex = null;
                    try
                    {
                        // The run fails fast when the broker returns no ISO 14229 layer for this
                        // connection. That exception still passes through the finally, so it is
                        // logged and the connection is released.
                        var hostIso14229 = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection) ?? throw new InvalidOperationException("Failed to get ISO14229 application layer for connection.");
                        var trans = new FileTransferTask(hostIso14229,ConnectionToAddress<TesterAddress>.Instance.Get(Connection), Node, AbortOnFileError, Control, Specification, request, Priority);

                        trans.TimeMonitor = executor.Monitor;
                        using TaskDriver<FileTransferProgress> driver = new TaskDriver<FileTransferProgress>(trans, cancellationToken, progress as ProgressAdapter<FileTransferProgress>);
                        // Execute runs on this pool thread, and the result is read only after it
                        // returns.
                        driver.Execute();
                        result = trans.GetResult();
                    }
                    catch (Exception e)
                    {
                        ex = e;
                        throw;
                    }
                    finally
                    {
                        // Logging comes before unreserving and swallows its own errors. The
                        // reservation is therefore released even when a log write fails, and the
                        // caught exception is still rethrown.
                        LogCompletion(cancellationToken.IsCancellationRequested, ex, result);
                        UnreserveConnection();
                    }
                    return result;

                }, cancellationToken);
            }

            /// <summary>
            /// Cancellation is checked first, so a cancelled run that also threw is logged as
            /// Cancelled. A run with no exception and a null result logs nothing.
            /// </summary>
            private void LogCompletion(bool isCancelled, Exception exception, IFileTransferResults results)
            {
                try
                {
                    if (isCancelled)
                    {
                        WriteApiLog($"{nameof(Tea2PlusFileTransfer)}.Completion: Cancelled");
                    }
                    else if (exception != null)
                    {
                        WriteApiLog($"{nameof(Tea2PlusFileTransfer)}.Completion: Error: {{0}}", exception.Message);
                    }
                    else if (results != null)
                    {
                        LogOutputsToApiLog($"{nameof(Tea2PlusFileTransfer)}.Completion", results);
                    }

                }
                catch
                {
                }
            }
        }
    }
}
