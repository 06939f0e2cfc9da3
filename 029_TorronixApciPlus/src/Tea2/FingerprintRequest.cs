/*
 * Runs a single fingerprint query against one node over an APCI connection. Callers set
 * Connection, call SetNode and set a FingerprintFilter, then call ExecuteAsync. Every overload
 * ends in one method, which checks those settings and hands the inner Executable to a generic
 * Executor. The Executable does the work on a thread-pool task: it resolves the connection's APCI
 * communication, asks the node for its fingerprint date and blocking time, and wraps any answer
 * other than None in FingerprintResults. Progress is reported at 1 and 100 percent and mapped to
 * FingerprintRequestProgress, and completion, cancellation and errors go to the API log.
 */
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using System.Threading.Tasks;
using System.Threading;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.ApciWrapper;
using System;
using System.Collections.Generic;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture.Commands.FingerprintRequest;
using Torronix.ApciPlus.Tea2;
using Task = System.Threading.Tasks.Task;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;

namespace Torronix.ApciPlus.Tea2
{
    public class FingerprintRequest : ICommand
    {
        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(FingerprintRequest)));

        /// <summary>
        /// Holds every setting of the request; the public properties read and write its fields
        /// directly.
        /// </summary>
        private Executable executable;
        private Executor<IFingerprintResults, FingerprintAndBlockingTime> executor;

        public FingerprintRequest()
        {
            using (log.privateLog.Constructor())
            {
                Init(null);
            }
        }

        public FingerprintRequest(IConnection connection)
        {
            using (log.privateLog.Constructor())
            {
                Init(connection);
            }
        }

        private void Init(IConnection connection)
        {
            // The executable must exist before the executor is built around it and before
            // Connection is set, because the Connection setter writes into it.
            executable = new Executable();
            executor = new Executor<IFingerprintResults, FingerprintAndBlockingTime>(executable);
            Connection = connection;
        }

        public int Priority
        {
            get
            {
                return executable.Priority;
            }
            set
            {
                executable.Priority = value;
            }
        }

        private void ValidateCommand()
        {
            // All four checks run on every call, so a request can be reconfigured and run again. A
            // filter that is not a FingerprintFilter is rejected here instead of failing at the
            // cast inside GetFingerprint.
            if (executable.Connection == null)
            {
                throw log.Fatal(new InvalidOperationException("Connection must not be null."));
            }

            if (executable.Node == null)
            {
                throw log.Fatal(new InvalidOperationException("Node must not be null."));
            }

            if (executable.Filter == null)
            {
                throw log.Fatal(new InvalidOperationException("Filter must not be null."));
            }

            if (!(executable.Filter is FingerprintFilter))
            {
                throw log.Fatal(new InvalidOperationException("Filter must be Tea2 filter."));
            }
        }

        /// <summary>
        /// Do the Fingerprint detection
        /// </summary>
        /// <param name="progress"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>Result from the execution</returns>
        public Task<IFingerprintResults> ExecuteAsync(IProgress<FingerprintRequestProgress> progress, CancellationToken cancellationToken)
        {
            try
            {
                ValidateCommand();
                // The caller's progress, which may be null, is wrapped so that the executor's
                // (Progress, object) reports arrive through ProgressMapper.
                var nodeProgress = new ProgressAdapter<FingerprintRequestProgress>(progress, ProgressMapper);
                BothLogs.TryLog(() => APILog.API("FingerprintRequest.ExecuteAsync: Filter:{0}, Node:{1}", executable.Filter, executable.Node));
                return executor.RunAsync(cancellationToken, nodeProgress);
            }
            catch (Exception ex)
            {
                BothLogs.TryLog(() => APILog.API("FingerprintRequest.ExecuteAsync: Exception:{0}", ex));
                // Only exceptions thrown before a task is returned reach this catch. Faults inside
                // the running task are logged by LogCompletion instead.
                throw;
            }
        }

        /// <summary>
        /// Do the Fingerprint detection
        /// </summary>
        /// <param name="progress"></param>
        /// <returns>Result from the execution</returns>
        public Task<IFingerprintResults> ExecuteAsync(IProgress<FingerprintRequestProgress> progress)
        {
            return ExecuteAsync(progress, CancellationToken.None);
        }

        /// <summary>
        /// Do the Fingerprint detection
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>Result from the execution</returns>
        public Task<IFingerprintResults> ExecuteAsync(CancellationToken cancellationToken)
        {
            return ExecuteAsync(null, cancellationToken);
        }

        /// <summary>
        /// Do the Fingerprint detection
        /// </summary>
        /// <returns>Result from the execution</returns>
        public Task<IFingerprintResults> ExecuteAsync()
        {
            return ExecuteAsync(null, CancellationToken.None);
        }

        private static FingerprintRequestProgress ProgressMapper((Architecture.Tasks.Progress, object) touple)
        {
            (Progress progress, object argument) = touple;
            // Any argument that is not a FingerprintAndBlockingTime, including the null that
            // Executable passes, yields a null node list with only the percentage set.
            var fingProgress = argument as FingerprintAndBlockingTime;
            List<IFingerprints> nodeList = null;
            if (fingProgress != null)
            {
                nodeList = new List<IFingerprints>() { fingProgress };
            }

            return new FingerprintRequestProgress(nodeList, progress.Percentage);
        }

        public IConnection Connection
        {
            get
            {
                return executable.Connection;
            }

            set
            {
                executable.Connection = value;
            }
        }

        public void SetNode(INode node)
        {
            // A null node also fails the type test and is rejected with ArgumentException.
            var tea2Node = node is Tea2Node ? node as Tea2Node : null;
            if (tea2Node == null)
            {
                throw log.Error(new ArgumentException("Node is not Tea2Node"));
            }

            // Stores a clone, so later changes to the caller's node do not change the node that is
            // queried.
            executable.Node = (Tea2Node)tea2Node.Clone();
        }

        public IFingerprintFilter Filter
        {
            get
            {
                return executable.Filter;
            }

            set
            {
                executable.Filter = value;
            }
        }

        public TimeMonitor Monitor
        {
            get
            {
                return executor.Monitor;
            }
        }

        /// <summary>
        /// Executes implements the above IExecuteable clauses
        /// </summary>
        private class Executable : IExecutable<IFingerprintResults, FingerprintAndBlockingTime>
        {
            internal IConnection Connection;
            internal Tea2Node Node;
            internal IFingerprintFilter Filter;

            public Task<IFingerprintResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
            {
                // Because the token is passed to Task.Run, a token cancelled before the task
                // starts completes it as cancelled without running the query.
                return Task.Run(() =>
                {
                    Exception e = null;
                    FingerprintResults fingerprintResults = null;
                    try
                    {
                        // Cancellation is checked once, before any work. Once GetFingerprint
                        // starts, it runs to completion.
                        cancellationToken.ThrowIfCancellationRequested();

                        // Reports are sent only when the executor forwards the adapter built in
                        // ExecuteAsync; any other progress type is ignored.
                        var fingerprintRequestProgress = progress as ProgressAdapter<FingerprintRequestProgress>;
                        fingerprintRequestProgress?.Report((new Architecture.Tasks.Progress(1), null));
                        fingerprintResults = GetFingerprint();
                        fingerprintRequestProgress?.Report((new Architecture.Tasks.Progress(100), null));
                    }
                    catch (Exception exceptionResult)
                    {
                        e = exceptionResult;
                        // The exception is kept for logging and rethrown unchanged, so the task
                        // faults with the original error.
                        throw;
                    }
                    finally
                    {
                        // Runs on success, failure and cancellation alike. When the token is
                        // cancelled, the log shows cancellation even if an exception was also
                        // thrown.
                        LogCompletion(cancellationToken.IsCancellationRequested, e, fingerprintResults);
                    }

                    return (IFingerprintResults)fingerprintResults;
                }, cancellationToken);
            }

            private FingerprintResults GetFingerprint()
            {
                // A connection without APCI communication is not an error: the list stays empty
                // and the results hold zero entries.
                var apciCommunication = Tea2PlusContext.CommunicationBroker.GetApciCommunication(Connection);
                var list = new List<FingerprintAndBlockingTime>();
                if (apciCommunication != null)
                {
                    var saeJ1587Connection = Connection.Settings.CommunicationSettings as SaeJ1587Settings;
                    // Timing comes from the connection's SAE J1587 settings when present, and
                    // otherwise from the default timing.
                    var comProps = saeJ1587Connection != null ?
                        saeJ1587Connection.TimingSettings.comProps
                        : SaeJ1587Timing.Default.comProps;
                    // A filter built without an identificator passes 0 here, the default value of
                    // its byte property.
                    ResponseCode responseCode = apciCommunication.GetFingerprintDateAndBlockingtime(Node.Mid, (byte)((FingerprintFilter)Filter).FingerprintType, ((FingerprintFilter)Filter).Identificator, comProps, out Fingerprint fingerprint, out byte blockingTime);
                    // A None response code adds nothing, so the results hold at most one entry.
                    if(responseCode != ResponseCode.None)
                    {
                        list.Add(new FingerprintAndBlockingTime(fingerprint, blockingTime,responseCode));
                    }
                }

                return new FingerprintResults(list);
            }

            public void LogCompletion(bool isCancelled, Exception exception, IFingerprintResults fingerprintResults)
            {
                // Every exception is swallowed, so a logging failure inside the finally block
                // cannot replace the task's own result or error.
                try
                {
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() => APILog.API("FingerprintRequest.Completion: Cancelled"));
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(() => APILog.API("FingerprintRequest.Completion: Error: {0}", exception));
                    }
                    else if (fingerprintResults != null)
                    {
                        BothLogs.TryLog(() => APILog.API("FingerprintRequest.Completion: Result: {0} OK", fingerprintResults.Count));
                    }
                }
                catch { }
            }
            /// <summary> The executor is set when the work is delegated to a separate thread (not required for ApciMain) </summary>
            public Executor<IFingerprintResults, FingerprintAndBlockingTime> Executor { get; set; }

            /// <summary> The priority is set when the work is placed in a priority queue (not required for ApciMain) </summary>
            public int Priority { get; set; }
        }
    }
}
