/*
 * Turns broadcast on or off for each TEA2 node of a command over one connection and collects which
 * nodes succeeded and which failed. The public class keeps no state of its own: its properties
 * forward to a private Executable, and an Executor is built around that same Executable instance.
 * ExecuteAsync first validates the connection and node list, then wraps the caller's progress and
 * hands the work to the executor. Inside the Executable, a failure on one node becomes an error
 * entry and the loop moves on to the next node. Completion is logged once in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Commands.BroadcastControl;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// Class that handles sending control TP broadcast commands
    /// </summary>
    public class BroadcastControl : ICommand
    {
        /// <summary>
        /// API-level log used for entry, exception and completion messages.
        /// </summary>
        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
        /// <summary>
        /// Class-specific log used for the constructor scopes and for the fatal validation errors
        /// thrown by ValidateCommand.
        /// </summary>
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(BroadcastControl)));


        /// <summary>
        /// Holds all command state and performs the per-node requests; the outer class reads and
        /// writes this state only through its forwarding properties.
        /// </summary>
        private sealed class Executable : IExecutable<IBroadcastControlResults, Tea2Node>
        {
            /// <summary>
            /// This controls if this command shall be queued and wait for other commands to finish.
            /// O should have the same result as default
            /// 1..10 higher priority can escape small queue. 5 is normal, and 0 same as 5 (default)
            /// Commands with priority -1 are meant to be executed inside other command and should never be queued.
            /// The command class shall handle calling of commands it executes. But if not, it will be queued,
            /// slowing down the execution. Avoid commands to be queued that have priority -1.
            /// </summary>
            public int Priority { get; set; }

            /// <summary>
            /// Set through the outer Connection property; ValidateCommand refuses to run while it
            /// is null.
            /// </summary>
            internal IConnection Connection;
            /// <summary>
            /// The outer Nodes property returns this same list, so callers who add to that property
            /// add directly here.
            /// </summary>
            internal readonly IList<INode> Nodes = new List<INode>();
            
            /// <summary>
            /// If to enable or disable broadcast
            /// </summary>
            public bool EnableBroadcast { get; set; }

            /// <summary>
            /// Builds a new filtered list on each access, so entries that are not Tea2Node are
            /// skipped; ValidateCommand compares its count with Nodes.Count to reject such entries.
            /// </summary>
            public List<Tea2Node> Tea2Nodes => Nodes.OfType<Tea2Node>().ToList();
            private Executor<IBroadcastControlResults, Tea2Node>? executor;

            public Executor<IBroadcastControlResults, Tea2Node> Executor { set => executor = value; }

            /// <summary>
            /// The token is handed to Task.Run and later read only for the completion log; the node
            /// loop itself never checks it.
            /// </summary>
            public Task<IBroadcastControlResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)>? progress = null)
            {
                return Task.Run<IBroadcastControlResults>(() =>
                {
                    Exception? exception = null;

                    BroadcastControlResults? broadcastControlResults = null;
                    try
                    {
                        List<Tea2Node> successfulNodes = new List<Tea2Node>();
                        List<BroadcastControlException> errors = new List<BroadcastControlException>();

                        // Fetched once for the whole loop; an exception here skips every node and
                        // is rethrown by the outer catch, which faults the task.
                        IApciService apciService = Tea2PlusContext.CommunicationBroker.GetApciCommunication(this.Connection);

                        // Taken from Nodes rather than Tea2Nodes; when started through the outer
                        // ExecuteAsync, ValidateCommand has made these counts equal and non-zero.
                        int nodeCount = Nodes.Count;
                        int failed = 0;
                        foreach (Tea2Node node in Tea2Nodes)
                        {
                            // A failing node is wrapped with the node and the requested flag, and
                            // the loop goes on to the next node.
                            try
                            {
                                ControlBroadcast(node, apciService);

                                successfulNodes.Add(node);
                            }
                            catch (Exception exc)
                            {
                                errors.Add(new BroadcastControlException(node, EnableBroadcast, exc));
                            }

                            // Incremented after every node, whatever its outcome, so it counts
                            // processed nodes.
                            failed++;

                            // Integer division: with 3 nodes this gives 33, 66 and 100. A report
                            // is sent only when progress is a
                            // ProgressAdapter<BroadcastControlProgress>; otherwise it is skipped.
                            int percentCompletion = (failed * 100) / nodeCount;

                            (progress as ProgressAdapter<BroadcastControlProgress>)?.Report((new Progress(percentCompletion), null));

                        }

                        // The successful nodes plus the errors together cover every Tea2Node in
                        // the loop.
                        broadcastControlResults = new BroadcastControlResults(successfulNodes, errors, EnableBroadcast);

                        return broadcastControlResults;
                    }
                    catch (Exception e)
                    {
                        // Kept so the finally block can log it; the bare throw rethrows with the
                        // original stack.
                        exception = e;
                        throw;
                    }
                    finally
                    {
                        // Runs on both success and failure.
                        LogCompletion(cancellationToken.IsCancellationRequested, exception, broadcastControlResults);
                    }
                }, cancellationToken);
            }

            /// <summary>
            /// Addresses the node by its Mid and fetches the timing properties again for each call.
            /// </summary>
            private void ControlBroadcast(Tea2Node node, IApciService apciService)
            {
                if (EnableBroadcast)
                {
                    apciService.EnableBroadcast(node.Mid, GetComProps());
                }
                else
                {
                    apciService.DisableBroadcast(node.Mid, GetComProps());
                }
            }

            /// <summary>
            /// Uses the timing from the connection's settings when they are SaeJ1587Settings, and
            /// falls back to the default SAE J1587 timing otherwise.
            /// </summary>
            private ComProps GetComProps()
            {
                return Connection.Settings.CommunicationSettings is SaeJ1587Settings saeJ1587Settings
                    ? saeJ1587Settings.TimingSettings.comProps
                    : SaeJ1587Timing.Default.comProps;
            }

            /// <summary>
            /// Cancellation is checked first, so a cancelled run that also threw logs only
            /// "Cancelled". Any exception inside is swallowed, so logging can never replace the
            /// result or the original exception.
            /// </summary>
            public void LogCompletion(bool isCancelled, Exception? exception, BroadcastControlResults? broadcastControlResults)
            {
                try
                {
                    if (isCancelled)
                    {
                        BothLogs.TryLog(new Action(() => APILog.API("BroadcastControl.Completion: Cancelled")));
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(new Action(() => APILog.API("BroadcastControl.Completion: Error {0}", exception.ToString())));
                    }
                    else if (broadcastControlResults != null)
                    {
                        BothLogs.TryLog(new Action(() => APILog.API("BroadcastControl.Completion: Result: {0} Ok, {1} Errors", broadcastControlResults.Count, broadcastControlResults.Errors.Count)));
                    }
                }
                catch
                {
                }

            }
        }
        /// <summary>
        /// Both fields are assigned in Init by every constructor.
        /// </summary>
        private Executable executable;
        private Executor<IBroadcastControlResults, Tea2Node> executor;

        /// <summary>
        /// Every constructor delegates to Init inside a constructor log scope.
        /// </summary>
        public BroadcastControl() { using (log.privateLog.Constructor()) { Init(null, null); } }
        public BroadcastControl(IConnection connection) { using (log.privateLog.Constructor()) { Init(connection, null); } }
        public BroadcastControl(IEnumerable<Tea2Node> nodes) { using (log.privateLog.Constructor()) { Init(null, nodes); } }
        public BroadcastControl(IConnection connection, IEnumerable<Tea2Node> nodes) { using (log.privateLog.Constructor()) { Init(connection, nodes); } }
        /// <summary>
        /// The executor wraps this same executable, so property changes made later on this object
        /// are seen when the command runs. Null arguments are skipped, and the given nodes are
        /// appended to the existing list.
        /// </summary>
        private void Init(IConnection connection, IEnumerable<Tea2Node> nodes)
        {
            executable = new Executable();
            executor = new Executor<IBroadcastControlResults, Tea2Node>(executable);

            if (connection != null) { this.Connection = connection; }
            if (nodes != null) { foreach (Tea2Node node in nodes) { this.Nodes.Add(node); } }
        }

        /// <summary>
        /// Checks run in order, so only the first failing condition is reported; log.Fatal returns
        /// the exception that is thrown.
        /// </summary>
        private void ValidateCommand()
        {
            if (Connection == null)
            {
                throw log.Fatal(new InvalidOperationException("Connection must not be null."));
            }
            if (Nodes.Count == 0)
            {
                throw log.Fatal(new InvalidOperationException("Nodes must not be empty."));
            }
            // The counts differ when any entry in Nodes is not a Tea2Node.
            if (Tea2Nodes.Count != Nodes.Count)
            {
                throw log.Fatal(new InvalidOperationException("All nodes must be TEA2 nodes."));
            }
        }
        /// <summary>
        /// The method is not async, so validation errors are thrown straight to the caller instead
        /// of inside the returned task; they are logged and rethrown. An adapter is created even
        /// when progress is null.
        /// </summary>
        public Task<IBroadcastControlResults> ExecuteAsync(IProgress<BroadcastControlProgress>? progress, CancellationToken cancellationToken)
        {
            try
            {
                ValidateCommand();
                ProgressAdapter<BroadcastControlProgress>? adapter = new ProgressAdapter<BroadcastControlProgress>(progress, ProgressMapper);
                // Logs the Mid of each node's Id.
                BothLogs.TryLog(new Action(() => APILog.API("BroadcastControl.ExecuteAsync: Nodes: {0}", new FormattedArray<byte>(Tea2Nodes.Select(n => n.Id.Mid).ToArray()))));
                return executor.RunAsync<Progress>(cancellationToken, adapter);
            }
            catch (Exception e)
            {
                BothLogs.TryLog(new Action(() => APILog.API("BroadcastControl.ExecuteAsync: Exception: {0}", e)));

                throw;
            }
        }
        public Task<IBroadcastControlResults> ExecuteAsync(IProgress<BroadcastControlProgress>? progress)
        {
            return ExecuteAsync(progress, default);
        }
        public Task<IBroadcastControlResults> ExecuteAsync(CancellationToken cancellationToken = default)
        {
            return ExecuteAsync(progress: null, cancellationToken);
        }

        /// <summary>
        /// Keeps only the percentage and drops the second tuple item.
        /// </summary>
        private static BroadcastControlProgress ProgressMapper((Progress, object?) touple)
        {
            return new BroadcastControlProgress(touple.Item1.Percentage);
        }

        /// <summary>
        /// These properties forward to the executable, which holds the only copy of the state.
        /// </summary>
        public int Priority { get => executable.Priority; set => executable.Priority = value; }
        public IConnection Connection { get => executable.Connection; set => executable.Connection = value; }
        public IList<INode> Nodes => executable.Nodes;
        private List<Tea2Node> Tea2Nodes => executable.Tea2Nodes;
        public bool EnableBroadcast { get => executable.EnableBroadcast; set => executable.EnableBroadcast = value; }

    }
}
