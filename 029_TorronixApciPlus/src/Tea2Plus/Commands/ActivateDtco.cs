/*
 * Runs DTCO activation on a Tea2Plus node over a connection, using a priority, a cloned node and a
 * PIN of ASCII digits that are all held in the nested Executable. ExecuteAsync checks that the
 * connection, node and PIN are set. It then wraps the caller's progress in an adapter that maps
 * generic Progress to ActivateDtcoProgress and hands the Executable to an Executor. When run, the
 * Executable gets the ISO 14229 application layer for the connection, builds an ActivateDtcoTask
 * with the tester address and drives it to a result. Each run that starts logs its outcome as
 * cancelled, failed or completed.
 */
using SharpCompress;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.AcivateDtco;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    public class ActivateDtco : ICommand
    {
        /// <summary>
        /// Static, so every instance writes to the same "API" channel.
        /// </summary>
        private static readonly BothLogs APILog = new(new DoubleLog("API"));
        private static readonly BothLogs log = new(new DoubleLog(typeof(ActivateDtco)));
        /// <summary>
        /// Holds all of the command's state; Priority, PinCode and Connection only forward to it.
        /// </summary>
        internal Executable executable;
        Executor<IActivationResults, object> executor;


        /// <summary>
        /// Leaves Connection null, so it must be assigned before ExecuteAsync or ValidateCommand
        /// throws.
        /// </summary>
        public ActivateDtco()
        {
            using (log.privateLog.Constructor())
            {
                Init(null);
            }
        }

        public ActivateDtco(IConnection connection)
        {
            using (log.privateLog.Constructor())
            {
                Init(connection);
            }
        }

        /// <summary>
        /// The executable must exist before the executor that wraps it and before Connection is
        /// assigned, because the Connection setter writes into the executable.
        /// </summary>
        void Init(IConnection connection)
        {
            executable = new Executable();
            executor = new Executor<IActivationResults, object>(executable);

            Connection = connection;
        }

        public int Priority
        {
            get => executable.Priority;
            set => executable.Priority = value;
        }

        public byte[] PinCode
        {
            get => executable.PinCode;
            set
            {
                // A null value fails inside value.Count(), which throws LINQ's
                // ArgumentNullException instead of the ArgumentException below; PinCode stays null
                // only when it was never set.
                if (ValidatePinCode(value))
                {
                    executable.PinCode = value;
                }
                else
                {
                    // Thrown for a wrong length as well as for a non-digit byte.
                    throw new ArgumentException("Pincode values must be in the range 0x30 - 0x39 (ASCII code for character 0-9).");
                }
            }
        }

        /// <summary>
        /// Accepts 4 to 8 bytes, each from '0' to '9'. For example, {0x31,0x32,0x33,0x34} passes,
        /// three bytes fail on length, and {0x31,0x32,0x33,0x41} fails on the last byte.
        /// </summary>
        private bool ValidatePinCode(byte[] value)
        {
            if (!(value.Count() >= 4 && value.Count() <= 8))
            {
                return false;
            }

            foreach (var item in value)
            {
                if (item < '0' || item > '9')
                {
                    return false;
                }
            }

            return true;
        }

        public IConnection Connection { get => executable.Connection; set => executable.Connection = value; }

        public void SetNode(INode node)
        {
            if (node == null)
            {
                // Thrown through log.Error so the failure is logged before the caller sees it.
                throw log.Error(new ArgumentNullException("node"));
            }
            else if (!(node is Entities.Tea2PlusNode n))
            {
                throw log.Error(new ArgumentException("Must be a Tea2PlusNode", nameof(node)));
            }
            else
            {
                // Always clone! Else the framework will assume it's safe to use the node pointer and that will be bad (different vehicles shares node pointer).
                executable.node = (Entities.Tea2PlusNode)n.Clone();
            }
        }
        
        /// <summary>
        /// Validation errors are thrown synchronously from this call rather than placed in the
        /// returned task. Here an adapter is built even when progress is null.
        /// </summary>
        public Task<IActivationResults> ExecuteAsync(IProgress<ActivateDtcoProgress> progress, CancellationToken cancellationToken)
        {
            try
            {
                ValidateCommand();
                var p = new ProgressAdapter<ActivateDtcoProgress>(progress, ProgressMapper);
                BothLogs.TryLog(() => APILog.API("ActivateDtco.ExecuteAsync"));
                return executor.RunAsync<Progress>(cancellationToken, p);
            }
            catch (Exception e)
            {
                // Logs and rethrows, so the caller still gets the original exception.
                BothLogs.TryLog(() => APILog.API("ActivateDtco.ExecuteAsync: Exception:{0}", e));
                throw;
            }
        }

        public Task<IActivationResults> ExecuteAsync(IProgress<ActivateDtcoProgress> progress)
        {
            // new CancellationToken() can never be cancelled.
            return ExecuteAsync(progress, new CancellationToken());
        }

        public Task<IActivationResults> ExecuteAsync(CancellationToken cancellationToken)
        {
            return ExecuteAsync(null, cancellationToken);
        }

        public Task<IActivationResults> ExecuteAsync()
        {
            return ExecuteAsync(null, new CancellationToken());
        }

        /// <summary>
        /// Checks run in this order: connection, then node, then PIN. A missing connection is
        /// logged as Fatal and the others as Error.
        /// </summary>
        void ValidateCommand()
        {
            if (Connection == null) throw log.Fatal(new InvalidOperationException("Connection must not be null."));
            if (executable.node == null) throw log.Error(new InvalidOperationException("Node must not be null."));
            if (executable.PinCode == null) throw log.Error(new InvalidOperationException("Pin code must not be null."));
        }

        /// <summary>
        /// Only the percentage is carried across; the second tuple item is dropped.
        /// </summary>
        private static ActivateDtcoProgress ProgressMapper((Progress, object) touple) => new ActivateDtcoProgress(touple.Item1.Percentage);

        /// <summary>
        /// Holds the run parameters, and its ExecuteAsync performs the actual work for the
        /// Executor.
        /// </summary>
        internal class Executable : IExecutable<IActivationResults, object>
        {
            public int Priority { get; set; }
            public IConnection Connection { get; set; }
            public Entities.Tea2PlusNode node;
            public byte[] PinCode;
            Executor<IActivationResults, object> executor;

            /// <summary>
            /// Task.Run gets the token too, so a token cancelled before start means the delegate
            /// never runs and nothing is logged.
            /// </summary>
            public Task<IActivationResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
            {
                return Task.Run(() =>
                {
                    IActivationResults results = null; // Capture a reference for logging
                    Exception outerEx = null; // Capture the exception for logging in 'finally' function
                    try
                    {
                        // Resolved on every run, so a connection swapped between runs is picked
                        // up.
                        var appLayer = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection);
                        if (appLayer is null)
                        {
                            throw new InvalidOperationException("Failed to get ISO14229 application layer for connection.");
                        }

                        var task = new ActivateDtcoTask(appLayer, ConnectionToAddress<TesterAddress>.Instance.Get(Connection), node, PinCode, Priority);
                        // The as cast yields null for any progress that is not a
                        // ProgressAdapter<ActivateDtcoProgress>, and the driver then receives no
                        // progress sink.
                        using (var driver = new TaskDriver<ActivateDtcoProgress>(task, cancellationToken, progress as ProgressAdapter<ActivateDtcoProgress>))
                        {
                            driver.Execute();
                            results = task.GetResult();
                        }

                        return results;
                    }
                    catch (Exception e)
                    {
                        // Stored so the finally block can report it; the throw keeps the original
                        // stack.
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
            /// Cancellation is checked first, so a cancelled run that also threw is logged as
            /// cancelled. A run with no exception and null results logs nothing. Any failure while
            /// logging is swallowed so it cannot replace the task's outcome.
            /// </summary>
            private void LogCompletion(bool isCancelled, Exception exception, IActivationResults results)
            {
                try
                {
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() => APILog.API("ActivateDtco.Completion: Cancelled"));
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(() => APILog.API("ActivateDtco.Completion: Error: {0}", exception.Message));
                    }
                    else if (results != null)
                    {
                        BothLogs.TryLog(() => APILog.API("ActivateDtco.Completion", results.Code));
                    }
                }
                catch
                {
                    // Do nothing!
                }
            }

            /// <summary>
            /// Write-only; it only stores the reference.
            /// </summary>
            public Executor<IActivationResults, object> Executor { set => executor = value; }
        }
    }
}
