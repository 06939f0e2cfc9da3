/*
 * Defines a command that requests trailer faults, but both public constructors throw
 * NotSupportedException, so neither creates an instance. The command's settings (connection,
 * priority, trailer node, vehicle) live on a nested Executable, which the command and its Executor
 * share. ExecuteAsync validates the trailer node, writes an API log line and starts the Executor.
 * The Executor drives Executable.ExecuteAsync, which runs the execute delegate on the thread pool
 * and logs how it ended.
 */
using System;
using System.Collections.Generic;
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
    /// Fault request command for Tea2Plus (ISO 14229)
    /// </summary>
    public class Tea2PlusTrailerFaultRequest : IMonitorable, ICommand
    {
        /// <summary>
        /// Holds the state that the public properties forward to, so a value set on the command is
        /// the value the background work reads.
        /// </summary>
        internal Executable executable;
        Executor<ITrailerFaultResults, IList<IFault>> executor;

        [Obsolete("Trailer functionality is not available.")]
        public Tea2PlusTrailerFaultRequest()
        {
            // Throws on every call, so this constructor never returns an instance; the Obsolete
            // attribute also flags callers at compile time.
            throw new NotSupportedException("Trailer functionality is not available.");
        }

        [Obsolete("Trailer functionality is not available.")]
        public Tea2PlusTrailerFaultRequest(IConnection connection)
        {
            throw new NotSupportedException("Trailer functionality is not available.");
        }

        /// <summary>
        /// The Executable must exist before the Executor that wraps it, and before Connection is
        /// assigned, because the Connection setter writes through to executable.
        /// </summary>
        void Init(IConnection connection)
        {
            executable = new Executable();
            executor = new Executor<ITrailerFaultResults, IList<IFault>>(executable);
            Connection = connection;
        }

        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusTrailerFaultRequest)));
        /// <summary>
        /// Shared "API" channel used for call, exception and completion lines, separate from the
        /// per-type log above.
        /// </summary>
        internal static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));

        public override string ToString()
        {
            return Connection != null
                       ? String.Format("Tea2PlusTrailerFaultRequest [{0}]", Connection)
                       : "Tea2PlusTrailerFaultRequest";
        }

        /// <summary>
        /// Validation runs synchronously, so a missing or wrong node throws from this call instead
        /// of faulting the returned task; the exception is logged and rethrown with its stack
        /// intact.
        /// </summary>
        public Task<ITrailerFaultResults> ExecuteAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                ValidateCommand();
                BothLogs.TryLog(() => APILog.API("Tea2PlusTrailerFaultRequest.ExecuteAsync: TrailerNode: {0}", executable.TrailerNode));
                return ExecuteAsyncNoValidation(cancellationToken);
            }
            catch (Exception exception)
            {
                BothLogs.TryLog(() => APILog.API("Tea2PlusTrailerFaultRequest.ExecuteAsync: Exception:{0}", exception));
                throw;
            }
        }

        protected Task<ITrailerFaultResults> ExecuteAsyncNoValidation(CancellationToken cancellationToken)
        {
            // The method scope covers only creating the task, because RunAsync returns before the
            // work completes.
            using (log.privateLog.Method("ExecuteAsync"))
            {
                return executor.RunAsync<Object>(cancellationToken, null);
            }
        }

        internal void ValidateCommand()
        {
            ValidateCommandForNode(executable.TrailerNode);
        }

        /// <summary>
        /// Checks null first, then type, so a node of some other ITrailerNode type fails with the
        /// second message.
        /// </summary>
        protected void ValidateCommandForNode(ITrailerNode trailerNode)
        {
            if (trailerNode == null)
            {
                throw log.Fatal(new InvalidOperationException("TrailerNode is required."));
            }

            if (!(trailerNode is Tea2PlusTrailerNode))
            {
                throw log.Fatal(new InvalidOperationException("Tea2PlusTrailerNode is required."));
            }
        }

        public void SetTrailerNode(Tea2PlusTrailerNode node)
        {
            if (node == null)
            {
                throw log.Fatal(new ArgumentNullException("node"));
            }

            // Stores a clone, so later edits to the caller's node do not change this command;
            // Vehicle is cleared when a node is set.
            executable.TrailerNode = (Tea2PlusTrailerNode)node.Clone();
            executable.Vehicle = null;
        }

        public Int32 Priority
        {
            get { return executable.Priority; }
            set { executable.Priority = value; }
        }

        /// <summary>
        /// Connection Target ECU
        /// </summary>
        public IConnection Connection
        {
            get { return executable.Connection; }
            set { executable.Connection = value; }
        }

        public TimeMonitor Monitor
        {
            get { return executor.Monitor; }
        }

        internal class Executable : IExecutable<ITrailerFaultResults, IList<IFault>>
        {
            internal Func<ITrailerFaultResults> execute;
            internal IConnection Connection;
            internal Tea2PlusTrailerNode TrailerNode;
            internal IVehicle Vehicle;
            public Executor<ITrailerFaultResults, IList<IFault>> executor;

            public Executor<ITrailerFaultResults, IList<IFault>> Executor
            {
                set { executor = value; }
            }

            /// <summary>
            /// Passing the token to Task.Run means a token that is already cancelled keeps the
            /// delegate from starting. The finally block writes the completion line whether execute
            /// returns or throws.
            /// </summary>
            public Task<ITrailerFaultResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<ValueTuple<T, Object>> progress = null)
            {
                return Task.Run(() =>
                {
                    ITrailerFaultResults faultResult = null;
                    Exception exception = null;
                    try
                    {
                        faultResult = execute();
                        return faultResult;
                    }
                    catch (Exception e)
                    {
                        exception = e;
                        throw;
                    }
                    finally
                    {
                        WriteApiLog(typeof(Tea2PlusTrailerFaultRequest).Name, cancellationToken.IsCancellationRequested, exception, faultResult);
                    }
                }, cancellationToken);
            }

            /// <summary>
            /// Cancellation is checked before error, so a cancelled run that also threw logs
            /// "Cancelled"; no exception and a null result logs "Unexpected null result".
            /// </summary>
            private static void WriteApiLog(string command, bool isCancelled, Exception exception, ITrailerFaultResults faultResult)
            {
                var txt = command + ".Completion: ";
                if (isCancelled)
                {
                    txt += "Cancelled";
                }
                else if (exception != null)
                {
                    txt += "Error: " + exception.Message;
                }
                else if (faultResult != null)
                {
                    txt += $"Result: {faultResult.Count} faults";
                }
                else
                {
                    txt += "Unexpected null result";
                }

                BothLogs.TryLog(() => APILog.API(txt));
            }

            public Int32 Priority { get; set; }
        }
    }
}
