/*
 * Requests the list of trailer nodes reachable over one connection. ExecuteAsync logs its input
 * and starts the Executor, which calls Executable.ExecuteAsync on the thread pool. That work gets
 * the ISO 14229 services for the connection, ends the session coordinator's pump, then runs a
 * TrailerNodeRequestTask through a TaskDriver and logs its completion. Connection and Priority are
 * stored on the Executable, so the command and the background work share them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    /// <summary>
    /// Request Trailer node command for Pdu
    /// </summary>
    public class Tea2PlusTrailerNodeRequest : IMonitorable, ICommand
    {
        private static readonly BothLogs _Log = new BothLogs(new DoubleLog(typeof(Tea2PlusTrailerNodeRequest)));

        private Executable _executable;

        private Executor<ITrailerNodeResults, List<ITrailerNode>> _executor;

        /// <summary>
        /// Creates the Executable before the Executor that wraps it; Connection is set last because
        /// its setter writes into _executable.
        /// </summary>
        void Init(IConnection connection)
        {
            _executable = new Executable();
            _executor = new Executor<ITrailerNodeResults, List<ITrailerNode>>(_executable);
            Connection = connection;
        }

        public IConnection Connection
        {
            get { return _executable.Connection; }
            set { _executable.Connection = value; }
        }

        public Int32 Priority
        {
            get { return _executable.Priority; }
            set { _executable.Priority = value; }
        }

        #region Implement ICommand

        public override string ToString()
        {
            return Connection != null
                       ? $"Tea2PlusTrailerNodeRequest [{Connection}]"
                       : "Tea2PlusTrailerNodeRequest";
        }

        private static readonly BothLogs _ApiLog = new BothLogs(new DoubleLog("API"));

        /// <summary>
        /// Writes each node wrapped in parentheses, with a "nodes" count label produced by
        /// ApiLogger.FormatWithCount.
        /// </summary>
        private static void LogOutput(string callingMethod, ITrailerNodeResults result)
        {
            LogApi("{0}: {1}",
                   callingMethod,
                   ApiLogger.FormatWithCount("nodes", result.Select(n => $"({n})"))
            );
        }

        /// <summary>
        /// Writes the calling method's name, then the connection on an indented line.
        /// </summary>
        private void LogInput(string callingMethod)
        {
            LogApi(callingMethod + ":");
            LogApi("     Connection: {0}", Connection.MaybeNull());
        }

        /// <summary>
        /// Every API line goes through BothLogs.TryLog, and the format arguments are passed on
        /// unchanged.
        /// </summary>
        private static void LogApi(string format, params object[] args)
        {
            BothLogs.TryLog(() => _ApiLog.API(format, args));
        }

        /// <summary>
        /// No validation step runs before dispatch; anything thrown while starting the Executor is
        /// logged and rethrown.
        /// </summary>
        public Task<ITrailerNodeResults> ExecuteAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                LogInput("Tea2PlusTrailerNodeRequest.ExecuteAsync");

                return _executor.RunAsync<Object>(cancellationToken, null);
            }
            catch (Exception exception)
            {
                LogApi("Tea2PlusTrailerNodeRequest.ExecuteAsync: Exception: {0}", exception);
                throw;
            }
        }

        public TimeMonitor Monitor
        {
            get { return _executor.Monitor; }
        }

        #endregion

        /// <summary>
        /// Does the work on the thread pool; executor is supplied through the write-only Executor
        /// property and is used for its Monitor.
        /// </summary>
        private sealed class Executable : IExecutable<ITrailerNodeResults, List<ITrailerNode>>
        {
            private Executor<ITrailerNodeResults, List<ITrailerNode>> executor;

            public Executor<ITrailerNodeResults, List<ITrailerNode>> Executor
            {
                set { executor = value; }
            }

            public Task<ITrailerNodeResults> ExecuteAsync<T>(CancellationToken cancellationToken,
                                                             IProgress<ValueTuple<T, Object>> progress = null)
            {
                return Task.Run(() =>
                {
                    ITrailerNodeResults result = null;
                    Exception exception = null;
                    try
                    {
                        // Stops before any communication if the token was cancelled between
                        // scheduling and the start of the delegate.
                        cancellationToken.ThrowIfCancellationRequested();

                        var diagnosticServices =
                            Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection);


                        // Called before the request task is built, so the task starts only after
                        // the coordinator's pump has been ended.
                        Tea2PlusContext.SessionManager.SessionCoordinators[Connection].EnsurePumpIsEnded();

                        var connection = ConnectionToAddress<TesterAddress>.Instance.Get(Connection);
                        // Shares the executor's monitor, so the command's Monitor property reports
                        // this task's timing.
                        var task = new TrailerNodeRequestTask(diagnosticServices, connection, Priority)
                        {
                            TimeMonitor = executor.Monitor,
                        };
                        // The using block disposes the driver even if Execute throws; the result
                        // is read only after Execute returns.
                        using (var driver = new TaskDriver(task, cancellationToken))
                        {
                            driver.Execute();
                            result = task.GetResult();
                        }

                        return result;
                    }
                    catch (Exception e)
                    {
                        exception = e;
                        throw;
                    }
                    finally
                    {
                        LogCompletion(cancellationToken.IsCancellationRequested, exception, result);
                    }
                }, cancellationToken);
            }

            /// <summary>
            /// Checks cancellation first, then error, then result; a null result with no exception
            /// writes nothing. Logging failures are swallowed so they cannot replace the task's
            /// outcome.
            /// </summary>
            private void LogCompletion(bool isCancelled, Exception exception, ITrailerNodeResults result)
            {
                try
                {
                    if (isCancelled)
                    {
                        LogApi("Tea2PlusTrailerNodeRequest.Completion: Cancelled");
                    }
                    else if (exception != null)
                    {
                        LogApi("Tea2PlusTrailerNodeRequest.Completion: Error: {0}", exception.Message);
                    }
                    else if (result != null)
                    {
                        LogOutput("Tea2PlusTrailerNodeRequest.Completion", result);
                    }
                }
                catch
                {
                    // ignore due to log messages are not that important but still we have to invoke method to write logs
                }
            }

            public IConnection Connection { get; set; }

            public Int32 Priority { get; set; }
        }
    }
}
