/*
 * Runs a Tea2Plus fingerprint read as an asynchronous command. A caller sets a connection, a node,
 * a filter and a priority, then starts it with ExecuteAsync. The public members forward to a
 * private Executable, which the generic Executor runs with IList<Fingerprints> as its intermediate
 * data. ExecuteAsync checks and logs the settings synchronously, then the executor runs the
 * Executable on a pool thread. There a FingerprintRequestTask is driven through a TaskDriver, and
 * its progress, which carries the fingerprints read so far, is mapped to
 * FingerprintRequestProgress for the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Architecture.Commands.FingerprintRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Torronix.ApciPlus.Architecture.Commands;
using Task = System.Threading.Tasks.Task;
using Torronix.ApciPlus.Tea2Plus.Commands.FingerprintRequest;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    public class Tea2PlusFingerprintRequest : IMonitorable, ICommand
    {
        // Logging
        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusFingerprintRequest)));

        // LowLevelExecutable
        private Executable executable;

        // The specific executor
        private Executor<IFingerprintResults, IList<Fingerprints>> executor;

        // Constructor
        public Tea2PlusFingerprintRequest()
        {
            using (log.privateLog.Constructor())
            {
                Init(null);
            }
        }

        public Tea2PlusFingerprintRequest(IConnection connection)
        {
            using (log.privateLog.Constructor())
            {
                Init(connection);
                Connection = connection;
            }
        }

        // Common initializations
        private void Init(IConnection connection)
        {
            // The Executable is created once per command. The Executor is built around it and
            // reused by each ExecuteAsync call.
            executable = new Executable();
            executor = new Executor<IFingerprintResults, IList<Fingerprints>>(executable);
        }

        /// <summary>
        /// The connection to use for the request
        /// </summary>
        public IConnection Connection
        {
            get => executable.Connection;
            // The setter accepts null, so a missing connection is only reported when ExecuteAsync
            // validates the command.
            set => executable.Connection = value;
        }

        /// <summary>
        /// Start the request
        /// <param name="progress">The parameter that is used to report progress back</param>
        /// <param name="cancellationToken">The parameter that is used to cancel asynchronously the command</param>
        /// </summary> 
        public Task<IFingerprintResults> ExecuteAsync(
            IProgress<FingerprintRequestProgress> progress,
            CancellationToken cancellationToken)
        {
            try
            {

                // Validation and input logging run before any task exists, so a bad setting throws
                // directly from ExecuteAsync. The catch logs the whole exception object, not just
                // its message, and rethrows.
                ValidateCommand();

                // The adapter is built even when progress is null, and ProgressMapper converts
                // each report for the caller.
                var protectedProgress = new ProgressAdapter<FingerprintRequestProgress>(progress, ProgressMapper);

                BothLogs.TryLog(() => APILog.API($"{nameof(Tea2PlusFingerprintRequest)}.{nameof(ExecuteAsync)}: Filter:{{0}}, Node:{{1}}",
                    executable.Filter, executable.Node));
                // Errors raised during the run do not reach this catch. They fault the returned
                // task and are logged by LogCompletion.
                return executor.RunAsync(cancellationToken, protectedProgress);
            }
            catch(Exception ex)
            {
                BothLogs.TryLog(() => APILog.API($"{nameof(Tea2PlusFingerprintRequest)}.{nameof(ExecuteAsync)}: Exception:{{0}}", ex));
                throw;
            }
        }

        // Start the request without specifing progress
        public Task<IFingerprintResults> ExecuteAsync(IProgress<FingerprintRequestProgress> progress)
        {
            return ExecuteAsync(progress, default);
        }

        public Task<IFingerprintResults> ExecuteAsync(CancellationToken cancellationToken)
        {
            return ExecuteAsync(null, cancellationToken);
        }

        public Task<IFingerprintResults> ExecuteAsync()
        {
            return ExecuteAsync(null, default);
        }

        private static FingerprintRequestProgress ProgressMapper((Progress progress, object data) touple)
        {
            var percentage = touple.progress.Percentage;
            // The data element must be a List<Fingerprints> or null, or this cast throws. Null
            // data yields a null list; otherwise each entry is exposed as IFingerprints together
            // with the percentage.
            var readData = (List<Fingerprints>) touple.data;

            var list = readData?.Cast<IFingerprints>().ToList();
            
            return new FingerprintRequestProgress(list, percentage);
        }

        /// <summary>
        /// Checks stop at the first failure, in this order: connection, node, filter.
        /// </summary>
        private void ValidateCommand()
        {
            if (executable.Connection == null)
            {
                throw log.Fatal(new InvalidOperationException("Connection must not be null."));
            }

            if(executable.Node == null)
            {
                throw log.Fatal(new InvalidOperationException("Node must not be null."));
            }

            if(executable.Filter != null)
            {
                // Content checks apply only to a FingerprintFilter. Any other IFingerprintFilter
                // implementation passes once it is non-null.
                if (executable.Filter is FingerprintFilter filter)
                {
                    if (filter.DataIdentifiers == null)
                    {
                        throw log.Fatal(new InvalidOperationException("Dataidentifiers in filter must not be null."));
                    }

                    if (filter.DataIdentifiers.Count == 0)
                    {
                        throw log.Fatal(new InvalidOperationException("Filter must contain at least one dataidentifier."));
                    }

                    // Every entry must be one of the two fingerprint identifiers. For example,
                    // {applicationSoftwareFingerprint} passes, while a list that also holds any
                    // other identifier fails as soon as the loop reaches it.
                    foreach(var dataId in filter.DataIdentifiers)
                    {
                        if(dataId != DataIdentifier.applicationDataFingerprint && dataId != DataIdentifier.applicationSoftwareFingerprint)
                        {
                            throw log.Fatal(new InvalidOperationException("Dataidentifiers in filter must be of type applicationDataFingerprint or applicationSoftwareFingerprint."));
                        }
                    }
                }

            } else
            {
                // A null filter is rejected, so callers must set Filter before executing.
                throw log.Fatal(new InvalidOperationException("Filter must not be null."));
            }
        }

        /// <summary>
        /// The priority of the request
        /// </summary>
        public int Priority
        {
            set { executable.Priority = value; }
            get { return executable.Priority; }
        }

        /// <summary>
        /// What to retrieve; a filter
        ///</summary>
        public IFingerprintFilter Filter
        {
            set { executable.Filter = value; }
            get { return executable.Filter; }
        }

        public override string ToString()
        {
            // The connection's own string form is included only when a connection is set.
            if (Connection != null)
            {
                return $"Tea2PlusFingerprintRequest [{Connection}]";
            }
            else
            {
                return "Tea2PlusFingerprintRequest";
            }
        }

        /// <summary>
        /// The node to communicate to
        /// </summary>
        public void SetNode(INode node)
        {
            if (node is Tea2PlusNode tea2PlusNode)
            {
                // Only a Tea2PlusNode is accepted. The command keeps the result of Clone rather
                // than the caller's instance.
                executable.Node = (Tea2PlusNode)tea2PlusNode.Clone();
            }
            else
            {
                throw log.Error(new ArgumentException("Node is not Tea2PlusNode"));
            }
        }

        /// <summary>
        /// This is the executor's TimeMonitor, which the Executable also assigns to each
        /// FingerprintRequestTask.
        /// </summary>
        public TimeMonitor Monitor => executor.Monitor;

        /// <summary>
        /// Private runner driven by the Executor. Its fields are written directly by the outer
        /// class's properties and by SetNode.
        /// </summary>
        private sealed class Executable : IExecutable<IFingerprintResults, IList<Fingerprints>>
        {
            internal IConnection Connection;
            internal Tea2PlusNode Node;
            internal IFingerprintFilter Filter;

            private Executor<IFingerprintResults, IList<Fingerprints>> executor;

            /// <summary>
            /// The property is write-only, yet ExecuteAsync reads executor.Monitor, so it must be
            /// assigned before a run starts.
            /// </summary>
            public Executor<IFingerprintResults, IList<Fingerprints>> Executor
            {
                set { executor = value; }
            }

            public Task<IFingerprintResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
            {
                // The token is passed to Task.Run, so a token cancelled before the delegate starts
                // skips the request entirely.
                return Task.Run(() =>
                {
                    // Explicitly catch exceptions to be able to spy on them using a debugger
                    IFingerprintResults result = null;
                    Exception ex = null;
                    try
                    {
                        // A connection with no ISO 14229 layer throws here. The exception still
                        // reaches the finally and is logged.
                        var hostIso14229 = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection) ?? throw new InvalidOperationException("Failed to get ISO14229 application layer for connection.");
                        var task = new FingerprintRequestTask(hostIso14229,ConnectionToAddress<TesterAddress>.Instance.Get(Connection), Node, Filter, Priority);

                        task.TimeMonitor = executor.Monitor;

                        using TaskDriver<FingerprintRequestProgress> driver = new TaskDriver<FingerprintRequestProgress>(task, cancellationToken, progress as ProgressAdapter<FingerprintRequestProgress>);

                        driver.Execute();

                        // The result is read only after Execute returns on this pool thread.
                        result = task.GetResult();
                    }
                    catch (Exception e)
                    {
                        ex = e;
                        throw;
                    }
                    finally
                    {
                        // This runs for success, failure and cancellation alike. LogCompletion
                        // swallows its own errors, so a failing log write cannot replace the
                        // exception being rethrown.
                        LogCompletion(cancellationToken.IsCancellationRequested, ex, result);
                    }
                    return result;

                }, cancellationToken);
            }

            /// <summary>
            /// Cancellation takes precedence over an exception, and a success logs only
            /// results.Count. A null result with no exception logs nothing.
            /// </summary>
            private void LogCompletion(bool isCancelled, Exception exception, IFingerprintResults results)
            {
                try
                {
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() => APILog.API($"{nameof(Tea2PlusFingerprintRequest)}.Completion: Cancelled"));
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(() => APILog.API($"{nameof(Tea2PlusFingerprintRequest)}.Completion: Error: {{0}}", exception.Message));
                    }
                    else if (results != null)
                    {
                        BothLogs.TryLog(() => APILog.API($"{nameof(Tea2PlusFingerprintRequest)}.Completion: Result:{{0}} fingerprints", results.Count));
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Set from the outer Priority property and passed to each FingerprintRequestTask.
            /// </summary>
            public int Priority { get; set;  }
        }
    }
}
