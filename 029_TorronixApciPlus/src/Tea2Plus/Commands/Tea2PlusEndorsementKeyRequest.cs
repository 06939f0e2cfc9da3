/*
 * Requests the endorsement key from a Tea2Plus node over a connection and exposes a TimeMonitor
 * for the run. The connection, priority and cloned node are held in the nested Executable.
 * ExecuteAsync checks the connection and node, wraps any progress in an adapter that maps Progress
 * to EndorsementKeyRequestProgress, and passes the Executable to an Executor. When run, the
 * Executable gets the ISO 14229 application layer, builds an EndorsementKeyRequestTask with the
 * tester address, attaches the executor's monitor to it, and drives the task to a result. Each run
 * that starts logs its outcome as cancelled, failed or completed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using EK = Torronix.ApciPlus.Architecture.Commands.EndorsementKeyRequest;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    /// <summary>
    /// Command to request Endorsement Key for a Tea2Plus module. 
    /// </summary>
    public class Tea2PlusEndorsementKeyRequest : ICommand, IMonitorable
    {
        /// <summary>
        /// Static, so all instances share the "API" channel.
        /// </summary>
        static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
        static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusEndorsementKeyRequest)));

        /// <summary>
        /// Holds the connection, node and priority; the public properties only forward to it.
        /// </summary>
        private Executable executable;
        /// <summary>
        /// Both type arguments are the result type.
        /// </summary>
        private Executor<IEndorsementKeyResult, IEndorsementKeyResult> executor;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Tea2PlusEndorsementKeyRequest()
        {
            // Leaves Connection null, so it must be set before ExecuteAsync.
            using (log.privateLog.Constructor())
            {
                Init(null);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="connection">The connection to use when communicating with the Tea2+ module.</param>
        public Tea2PlusEndorsementKeyRequest(IConnection connection)
        {
            using (log.privateLog.Constructor())
            {
                Init(connection);
            }
        }
        /// <summary>
        /// The executable is created before the executor that wraps it and before Connection is
        /// set, because the Connection setter writes into the executable.
        /// </summary>
        void Init(IConnection connection)
        {
            executable = new();
            executor = new Executor<IEndorsementKeyResult, IEndorsementKeyResult>(executable);

            Connection = connection;
        }

        /// <summary>
        /// Gets or sets the priority for communication.
        /// </summary>
        /// <value>The priority.</value>
        public int Priority { get => executable.Priority; set => executable.Priority = value; }

        /// <summary>
        /// Connection is checked first, then the node, and both failures are logged as Fatal. No
        /// PIN is involved in this command.
        /// </summary>
        void ValidateCommand()
        {
            if (this.executable.Connection == null) throw log.Fatal(new InvalidOperationException("Connection must not be null."));
            if (this.executable.Node == null) throw log.Fatal(new InvalidOperationException("Node must not be null."));
        }

        /// <summary>
        /// Validation errors are thrown synchronously from this call rather than through the
        /// returned task, and they are logged and rethrown.
        /// </summary>
        public Task<IEndorsementKeyResult> ExecuteAsync(IProgress<EK.EndorsementKeyRequestProgress> progress, CancellationToken cancellationToken)
        {
            try
            {
                ValidateCommand();
                BothLogs.TryLog(() => APILog.API($"Tea2PlusEndorsementKeyRequest.ExecuteAsync: Node:{executable.Node}"));
                // With a null progress no adapter is created, so the executor receives null.
                var p = progress != null ? new ProgressAdapter<EK.EndorsementKeyRequestProgress>(progress, ProgressMapper) : null;
                return executor.RunAsync<Progress>(cancellationToken, p);
            }
            catch (Exception e)
            {
                BothLogs.TryLog(() => APILog.API($"Tea2PlusEndorsementKeyRequest.ExecuteAsync: Exception:{e}"));
                throw;
            }
        }

        public Task<IEndorsementKeyResult> ExecuteAsync(IProgress<EK.EndorsementKeyRequestProgress> progress)
        {
            // new CancellationToken() can never be cancelled.
            return ExecuteAsync(progress, new CancellationToken());
        }

        public Task<IEndorsementKeyResult> ExecuteAsync(CancellationToken cancellationToken)
        {
            return ExecuteAsync(null, cancellationToken);
        }

        public Task<IEndorsementKeyResult> ExecuteAsync()
        {
            return ExecuteAsync(null, new CancellationToken());
        }

        /// <summary>
        /// Only the percentage is carried over; the first constructor argument is always null.
        /// </summary>
        private static EK.EndorsementKeyRequestProgress ProgressMapper((Progress, object) touple)
        {
            var progress = touple.Item1;
            return new EK.EndorsementKeyRequestProgress(null, progress.Percentage);
        }

        #region Additional properties
        public IConnection Connection { get => executable.Connection; set => executable.Connection = value; }
        #endregion

        /// <summary>
        /// Includes the connection when one is set. For example, with no connection it gives just
        /// "Tea2PlusEndorsementKeyRequest".
        /// </summary>
        public override string ToString()
        {
            return Connection is not null ? $"Tea2PlusEndorsementKeyRequest [{Connection}]" : $"Tea2PlusEndorsementKeyRequest";
        }

        /// <summary>
        /// A null node also fails the pattern and gets an ArgumentException. The clone stops
        /// different commands from sharing one node object.
        /// </summary>
        public void SetNode(INode node)
        {
            if (node is not Tea2PlusNode n) throw log.Error(new ArgumentException("Node is not Tea2PlusNode"));
            executable.Node = (Tea2PlusNode)n.Clone();
        }

        ///<inheritdoc cref="IMonitorable.Monitor"/>
        public TimeMonitor Monitor => executor.Monitor;

        /// <summary>
        /// Sealed and private; only this command creates it.
        /// </summary>
        sealed class Executable : IExecutable<IEndorsementKeyResult, IEndorsementKeyResult>
        {
            internal IConnection Connection;
            internal Tea2PlusNode Node;

            public int Priority { get; set; }
            Executor<IEndorsementKeyResult, IEndorsementKeyResult> executor;
            /// <summary>
            /// Write-only; ExecuteAsync later reads Monitor through it, so it must be assigned
            /// before a run or that read throws NullReferenceException.
            /// </summary>
            public Executor<IEndorsementKeyResult, IEndorsementKeyResult> Executor { set => executor = value; }

            /// <summary>
            /// The token also goes to Task.Run, so a token already cancelled before start skips the
            /// delegate and nothing is logged.
            /// </summary>
            public Task<IEndorsementKeyResult> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
            {
                return Task.Run(() =>
                {
                    IEndorsementKeyResult results = null; // Capture a reference for logging
                    Exception outerEx = null; // Capture the exception for logging in 'finally' function
                    try
                    {
                        var appLayer = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection);
                        if (appLayer is null)
                        {
                            throw new InvalidOperationException("Failed to get ISO14229 application layer for connection.");
                        }

                        var task = new EndorsementKeyRequestTask(appLayer, ConnectionToAddress<TesterAddress>.Instance.Get(Connection), Node, this.Priority);
                        // The task shares the executor's monitor, so the command's Monitor
                        // property reports this run's timing.
                        task.TimeMonitor = executor.Monitor;
                        // The as cast gives null for any progress that is not a
                        // ProgressAdapter<EndorsementKeyRequestProgress>.
                        using (var driver = new TaskDriver<EK.EndorsementKeyRequestProgress>(task, cancellationToken, progress as ProgressAdapter<EK.EndorsementKeyRequestProgress>))
                        {
                            driver.Execute();
                            results = task.GetResult();
                        }
                        return results;
                    }
                    catch(Exception e)
                    {
                        // Stored for the finally block; the bare throw keeps the original stack.
                        outerEx = e;
                        throw;
                    }
                    finally
                    {
                        // Include exception logging...
                        LogCompletion(cancellationToken.IsCancellationRequested, outerEx, results);
                    }
                }, cancellationToken);
            }

            /// <summary>
            /// Cancellation takes precedence over an exception. A successful result is logged
            /// through its ToString, a run with neither exception nor result logs nothing, and
            /// logging errors are swallowed so they cannot mask the task's outcome.
            /// </summary>
            private void LogCompletion(bool isCancelled, Exception exception, IEndorsementKeyResult result)
            {
                try
                {
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() => APILog.API("Tea2PlusEndorsementKeyRequest.Completion: Cancelled"));
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(() => APILog.API("Tea2PlusEndorsementKeyRequest.Completion: Error: " + exception.Message));
                    }
                    else if (result != null)
                    {
                        BothLogs.TryLog(() => APILog.API($"Tea2PlusEndorsementKeyRequest.Completion: {result}"));
                    }
                }
                catch
                {
                    // Do nothing!
                }
            }
        }
    }
}
