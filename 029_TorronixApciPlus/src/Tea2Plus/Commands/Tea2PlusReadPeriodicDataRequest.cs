/*
 * Sets up periodic data reading from one node over a connection and runs it as an awaitable,
 * cancellable operation. The public properties and SetNode write straight into a private
 * Executable, so the command keeps no settings of its own. ExecuteAsync authorizes the caller,
 * checks that a connection and node are set, wraps the caller's progress in an adapter and hands
 * the work to the executor. On a thread-pool thread the Executable fetches the ISO 14229
 * diagnostic services for the connection, builds a ReadPeriodicDataSetupTask, drives it and
 * returns its result, logging the outcome. StopListeningAsync later reaches that same task.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using Torronix.ApciPlus.Architecture.Commands;
    using Torronix.ApciPlus.Architecture.Commands.ReadPeriodicData;
    using Torronix.ApciPlus.Architecture.Entities;
    using Torronix.ApciPlus.Architecture.Results;
    using Torronix.ApciPlus.Architecture.Tasks;
    using Torronix.ApciPlus.Communication;
    using Torronix.ApciPlus.Logging;
    using Torronix.ApciPlus.Tea2Plus.Entities;
    using Torronix.ApciPlus.Tea2Plus.Tasks;
    using Torronix.ApciPlus.Tools;
    using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
    using Torronix.ApciPlus.Utilities;
    using Task = System.Threading.Tasks.Task;

    /// <summary>
    /// Command that sets up periodic data reading from a node, with execution support.
    /// </summary>
    public class Tea2PlusReadPeriodicDataRequest : ICommand
    {
        /// <summary>
        /// The private log traces constructors and methods and records thrown errors, while APILog
        /// writes the API-level entry, exception and completion lines.
        /// </summary>
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusReadPeriodicDataRequest)));
        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));

        /// <summary>
        /// Carries every setting and the running task; the executor below is built around this
        /// instance.
        /// </summary>
        private Executable executable;
        private Utilities.Async.Executor<IReadPeriodicDataResult, List<PeriodicDataSample>> executor;

        public Tea2PlusReadPeriodicDataRequest(IConnection connection)
        {
            using (log.privateLog.Constructor())
            {
                Init(connection);
            }
        }
        /// <summary>
        /// The Executable must exist before Connection is assigned, because the Connection setter
        /// writes into it.
        /// </summary>
        private void Init(IConnection connection)
        {
            executable = new Executable();
            executor = new Utilities.Async.Executor<IReadPeriodicDataResult, List<PeriodicDataSample>>(executable);
            Connection = connection;
        }

        /// <summary>
        /// Leaves Connection null, so it must be set before ExecuteAsync or validation throws
        /// InvalidOperationException.
        /// </summary>
        public Tea2PlusReadPeriodicDataRequest()
        {
            using (log.privateLog.Constructor())
            {
                Init(null);
            }
        }

        /// <summary>
        /// Runs synchronously and returns nothing to await.
        /// </summary>
        public void StopListeningAsync()
        {
            using (log.privateLog.Method(nameof(StopListeningAsync)))
            {
                executable.task?.StopListening();
            }
        }

        #region Execution support
        /// <summary>
        /// Executor that runs the diagnostic operation asynchronously and returns the result via IReadPeriodicDataResult.
        /// </summary>
        private sealed class Executable : Utilities.Async.IExecutable<IReadPeriodicDataResult, List<PeriodicDataSample>>
        {
            /// <summary>
            /// Written only through the Executor property; ExecuteAsync reads its Monitor and hands
            /// it to the task as its time monitor.
            /// </summary>
            private Utilities.Async.Executor<IReadPeriodicDataResult, List<PeriodicDataSample>> executor;
            public Utilities.Async.Executor<IReadPeriodicDataResult, List<PeriodicDataSample>> Executor { set { executor = value; } }

            /// <summary>
            /// Plain fields backing the outer class's properties; they are read when the background
            /// body builds the task, not when ExecuteAsync is called.
            /// </summary>
            public byte dddid;
            public IConnection Connection;
            public ReadPeriodicDataSpeed readPeriodicDataSpeed;
            public ReadPeriodicDataSetupTask task;
            public int Priority { get; set; }

            public Tea2PlusNode Node { get; set; }
                            
            /// <summary>
            /// The progress argument is cast with "as" to a ProgressAdapter of
            /// ReadPeriodicDataProgress, so a progress object of any other type reaches the driver
            /// as null and reports nothing.
            /// </summary>
            public Task<IReadPeriodicDataResult> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
            {
                // Passing the token to Task.Run means a token already cancelled before the body
                // starts yields a cancelled task, and then no completion line is logged.
                return Task.Run(() =>
                {
                    IReadPeriodicDataResult results = null;
                    Exception exception = null;
                    try
                    {
                        // Stops before the broker lookup and task construction if cancellation was
                        // requested between scheduling and start.
                        cancellationToken.ThrowIfCancellationRequested();
                        // The diagnostic layer is looked up on each run from the shared broker; a
                        // null result means the connection has none and the run fails at once.
                        IDiagnosticServices iso14229 = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection);

                        if (iso14229 == null)
                        {
                            throw new InvalidOperationException("Failed to get ISO14229 application layer for connection.");
                        }

                    
                        // The task is stored on the executable so StopListeningAsync can reach it;
                        // until ExecuteAsync has built it, that call does nothing.
                        task = new ReadPeriodicDataSetupTask(
                           Connection,
                           iso14229,
                           ConnectionToAddress<TesterAddress>.Instance.Get(Connection),
                           Node,
                           dddid: dddid,
                           priority: Priority,
                            readPeriodicDataSpeed)
                        { TimeMonitor = executor.Monitor };

                        // The result is read only after Execute returns, and the driver is
                        // disposed before the result leaves this block.
                        using (TaskDriver<Architecture.Commands.ReadPeriodicData.ReadPeriodicDataProgress> driver =
                        new TaskDriver<Architecture.Commands.ReadPeriodicData.ReadPeriodicDataProgress>(
                            task,
                            cancellationToken,
                            progress as ProgressAdapter<Architecture.Commands.ReadPeriodicData.ReadPeriodicDataProgress>))
                        {
                            driver.Execute();
                            results = task.GetResult();
                        }
                    }
                    catch (Exception ex) { exception = ex; throw;}
                    finally
                    {
                        // Cancellation is judged from the token at this moment, so a cancelled
                        // token is logged as cancelled even when an exception was also caught.
                        LogCompletion(cancellationToken.IsCancellationRequested, exception, results);
                    }
                    return results;
                }, cancellationToken);
            }

            /// <summary>
            /// Checks cancellation first, then error, then result; with no exception and a null
            /// result nothing is logged. The empty catch keeps a logging failure from replacing the
            /// outcome of the run.
            /// </summary>
            private void LogCompletion(bool isCancelled, Exception exception, IReadPeriodicDataResult results)
            {
                try
                {
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() =>
                        {
                            APILog.API($"{nameof(Tea2PlusReadPeriodicDataRequest)}.{"Completion"}: Cancelled");
                        });
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(() =>
                        {
                            // The doubled braces leave a literal {0} in the text, with the
                            // exception message passed as the API call's argument.
                            APILog.API($"{nameof(Tea2PlusReadPeriodicDataRequest)}.{"Completion"}: Error: {{0}}", exception.Message);
                        });
                    }
                    else if (results != null)
                    {
                        BothLogs.TryLog(() =>
                        {
                            APILog.API($"{nameof(Tea2PlusReadPeriodicDataRequest)}.{"Completion"}: Result:");
                        });
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Specifies the target node before executing.
        /// Must be called before <see cref="ExecuteAsync()"/>.
        /// </summary>
        public void SetNode(INode node)
        {
            // Only a Tea2PlusNode is accepted; null and any other node type are logged and thrown
            // as ArgumentException, leaving the stored node unchanged.
            if (node is null)
            {
                throw log.Error(new ArgumentException("Node is not allowed to be null"));
            }

            if (node is Tea2PlusNode tea2PlusNode)
            {
                executable.Node = tea2PlusNode;
            }
            else
            {
                throw log.Error(new ArgumentException("Node is not Tea2PlusNode"));
            }
        }
        /// <summary>
        /// Executes the operation asynchronously with optional progress reporting and cancellation support.
        /// </summary>
        public Task<IReadPeriodicDataResult> ExecuteAsync(IProgress<ReadPeriodicDataProgress> progress, CancellationToken cancellationToken)
        {
            // Validation, logging and adapter setup run synchronously, so their failures throw
            // from this call itself rather than inside the returned task; they are written to the
            // API log and rethrown.
            try
            {
                ValidateCommand();
                LogInputsToApiLog($"{nameof(Tea2PlusReadPeriodicDataRequest)}.{nameof(ExecuteAsync)}");

                ProgressAdapter<ReadPeriodicDataProgress> adapter =
                    new ProgressAdapter<ReadPeriodicDataProgress>(progress, ProgressMapper);

                // The returned task is the executor's, which drives the Executable's ExecuteAsync
                // with this token and adapter.
                return executor.RunAsync(cancellationToken, adapter);
            }
            catch (Exception ex)
            {
                BothLogs.TryLog(() =>
                {
                    APILog.API($"{nameof(Tea2PlusReadPeriodicDataRequest)}.{nameof(ExecuteAsync)}: Exception:{{0}}", ex);
                });
                throw;
            }
        }

        /// <summary>
        /// Executes the operation asynchronously with optional progress reporting.
        /// </summary>
        public Task<IReadPeriodicDataResult> ExecuteAsync(IProgress<ReadPeriodicDataProgress> progress)
        {
            // Routes to the main overload with no cancellation.
            return ExecuteAsync(progress, CancellationToken.None);
        }

        /// <summary>
        /// Executes the operation asynchronously with cancellation support.
        /// </summary>
        public Task<IReadPeriodicDataResult> ExecuteAsync(CancellationToken cancellationToken)
        {
            // Routes to the main overload with no progress reporting.
            return ExecuteAsync(null, cancellationToken);
        }

        /// <summary>
        /// Executes the operation asynchronously.
        /// </summary>
        public Task<IReadPeriodicDataResult> ExecuteAsync()
        {
            // Routes to the main overload with no progress and no cancellation.
            return ExecuteAsync(null, CancellationToken.None);
        }

        /// <summary>
        /// Item2 is cast with "as", so a payload that is not a sample list reaches the caller as
        /// null; the percentage comes from Item1.
        /// </summary>
        private static ReadPeriodicDataProgress ProgressMapper((Progress, object) progress)
        {
            return new ReadPeriodicDataProgress( progress.Item2 as List<PeriodicDataSample>,progress.Item1.Percentage);
        }


        private void LogInputsToApiLog(string callingMethod)
        {
            BothLogs.TryLog(() =>
            {
                APILog.API(callingMethod);
            });
        }
        private void ValidateCommand()
        {
            // Authorization runs before the null checks, so an unauthorized call is stopped
            // whatever the command's state.
            ApiAuthorizer.Authorize(ClassAuthorization.Tea2PlusReadPeriodicDataRequest);

            if (Connection == null)
            {
                throw log.Fatal(new InvalidOperationException("Connection must not be null."));
            }

            // SetNode is the only way to set the node, so it must have been called before
            // execution.
            if (executable.Node == null)
            {
                throw log.Fatal(new InvalidOperationException("Node must not be null."));
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Forwards to the Executable so that the background run sees the same connection the
        /// caller set.
        /// </summary>
        public IConnection Connection
        {
            get => executable.Connection;
            set => executable.Connection = value;
        }

        public byte DDDID
        {
            get => executable.dddid;
            set => executable.dddid = value;
        }

        public ReadPeriodicDataSpeed ReadPeriodicDataSpeed
        {
            get => executable.readPeriodicDataSpeed;
            set => executable.readPeriodicDataSpeed = value;
        }

        public int Priority
        {
            get => executable.Priority;
            set => executable.Priority = value;
        }

        #endregion
    }
}
