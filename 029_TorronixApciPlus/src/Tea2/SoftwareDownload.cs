using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2.Tasks;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// The software download command.
    /// </summary>
    public class SoftwareDownload : IMonitorable, IFingerprintable, ICommand
    {
        /// <summary>
        /// Writes to the log for this type; the API log below gets only the caller-facing record of
        /// inputs, outcome and statistics.
        /// </summary>
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(SoftwareDownload)));
        /// <summary>
        /// All API log writes go through BothLogs.TryLog, so a logging failure cannot change the
        /// result of a download.
        /// </summary>
        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
        private Executable executable;
        private Executor<ISoftwareDownloadResults, ISoftwareDownloadProgress> executor;

        /// <summary>
        /// Creates a new software download command.
        /// </summary>
        public SoftwareDownload()
        {
            // Both constructors must call Init before anything else, because every property
            // forwards to the Executable it creates.
            using (log.privateLog.Constructor())
            {
                Init();
            }
        }

        /// <summary>
        /// Creates a new software download command for a connection.
        /// </summary>
        /// <param name="connection">Connection to communicate on.</param>
        public SoftwareDownload(IConnection connection)
        {
            using (log.privateLog.Constructor())
            {
                Init();
                // Set through the property so a null connection is rejected here rather than when
                // the download runs.
                this.Connection = connection;
            }
        }

        /// <summary>
        /// The executor is bound to this one Executable instance. Settings changed after a run
        /// starts are read by the running task, because it reads the fields when it uses them.
        /// </summary>
        private void Init()
        {
            executable = new Executable();
            executor = new Executor<ISoftwareDownloadResults, ISoftwareDownloadProgress>(executable);
        }

        /// <summary>
        /// Priority for this command to prevent other commands to interrupt it.
        /// </summary>
        public int Priority
        {
            get => executable.Priority;
            set => executable.Priority = value;
        }

        /// <summary>
        /// The interface accepts any IFingerprint, but the download needs the Tea2 type, so any
        /// other implementation is rejected with an ArgumentException.
        /// </summary>
        IFingerprint IFingerprintable.Fingerprint
        {
            get => Fingerprint;
            set
            {
                if (value is not Fingerprint fp)
                {
                    throw log.Fatal(new ArgumentException($"Tea2.Fingerprint expected."));
                }
                // A null value fails the type pattern as well, so a fingerprint cannot be cleared
                // through the interface. It can be cleared through the public property below.
                Fingerprint = fp;
            }
        }

        /// <summary>
        /// Gets and sets the Tea2 fingerprint string to be used with tester identity and date in byte format.
        /// </summary>
        public Fingerprint Fingerprint
        {
            get { return executable.Fingerprint; }
            // Null is accepted here. LogInputsToApiLog then logs "none", and the null is passed on
            // to WriteBlockTask as it is.
            set { executable.Fingerprint = value; }
        }

        /// <summary>
        /// Software Package that is going to be downloaded to the ECU(s).
        /// </summary>
        public SoftwarePackage SoftwarePackage
        {
            get { return executable.SoftwarePackage; }
            set
            {
                // Rejected so that ValidateCommand only has to catch a package that was never set.
                if (value is null)
                {
                    throw log.Fatal(new ArgumentNullException(nameof(SoftwarePackage)));
                }
                executable.SoftwarePackage = value;
            }
        }

        /// <summary>
        /// Connection to use for communication for this command.
        /// </summary>
        public IConnection Connection
        {
            get => executable.Connection;
            set
            {
                if (value is null)
                {
                    throw log.Fatal(new ArgumentNullException(nameof(Connection)));
                }
                executable.Connection = value;
            }
        }

        /// <summary>
        /// Bus speed at programming.
        /// </summary>
        public ProgrammingBusSpeed ProgrammingBusSpeed
        {
            // Defaults to 9600 baud in the Executable unless the caller sets another speed.
            get => executable.programmingBusSpeed;
            set => executable.programmingBusSpeed = value;
        }

        /// <summary>
        /// If set, the nodes specified in the list of nodes to disable will disable broadcast messages.
        /// </summary>
        public bool DisableBroadcast
        {
            // Has effect only together with a non-null ListOfNodesToDisable. An empty list
            // disables nothing.
            get => executable.DisableBroadcast;
            set => executable.DisableBroadcast = value;
        }

        /// <summary>
        /// List of nodes that should disable broadcast messages.
        /// </summary>
        public IList<Tea2Node> ListOfNodesToDisable
        {
            get => executable.ListOfNodesToDisable;
            set => executable.ListOfNodesToDisable = value;
        }

        /// <summary>
        /// Must run after ValidateCommand: it reads SoftwarePackage without a null check, and a
        /// null there would throw inside TryLog and the line would be lost.
        /// </summary>
        private void LogInputsToApiLog(string callingMethod)
        {
            // Create a comma separated string of the list of nodes to disable.
            StringBuilder nodesSb = new StringBuilder();
            // A null list logs as an empty "[]". Each node is followed by "; ", including the last
            // one.
            if (executable.ListOfNodesToDisable != null)
            {
                foreach (var node in executable.ListOfNodesToDisable)
                {
                    nodesSb.Append(node.ToLongString());
                    nodesSb.Append("; ");
                }
            }

            BothLogs.TryLog(() => APILog.API($"{callingMethod}:"));
            BothLogs.TryLog(() => APILog.API("        DisableBroadcast:{0}", DisableBroadcast.ToString()));
            BothLogs.TryLog(() => APILog.API("        ProgrammingBusSpeed:{0}", ProgrammingBusSpeed));
            BothLogs.TryLog(() => APILog.API("        Fingerprint:{0}", Fingerprint != null ? $"{Fingerprint.TesterIdentity} {Fingerprint.Date.ToString()}" : "none"));
            BothLogs.TryLog(() => APILog.API("        Nodes to disable:[{0}]", nodesSb));
            BothLogs.TryLog(() => APILog.API($"        SoftwarePackage:"));
            BothLogs.TryLog(() => APILog.API("           IsPatchPackage:{0}", this.SoftwarePackage.IsPatchPackage.ToString()));
            // A package with no data is logged with length "0", so a null Package and an empty one
            // look the same in the log.
            BothLogs.TryLog(() => APILog.API("           Package.Length:{0}", this.SoftwarePackage.Package != null ? this.SoftwarePackage.Package.Length.ToString() : "0"));
        }

        /// <summary>
        /// Both checks are needed for the constructor that takes no connection, and for a package
        /// that was never assigned. The property setters only catch null that is assigned
        /// explicitly.
        /// </summary>
        private void ValidateCommand()
        {
            if (this.SoftwarePackage is null)
            {
                throw log.Fatal(new InvalidOperationException($"{nameof(SoftwarePackage)} must not be null."));
            }
            if (Connection is null)
            {
                throw log.Fatal(new InvalidOperationException($"{nameof(Connection)} must not be null."));
            }
        }

        /// <summary>
        /// Asynchronously executes this SoftwareDownload command.
        /// </summary>
        /// <param name="progress">Progress object to call with partial results.</param>
        /// <param name="cancellationToken">Cancellation token to use for the command.</param>
        /// <returns>Downloaded software.</returns>
        /// <exception cref="Exception">Any implementation specific exception</exception>
        public Task<ISoftwareDownloadResults> ExecuteAsync(IProgress<SoftwareDownloadProgress> progress, CancellationToken cancellationToken)
        {
            try
            {
                // Only synchronous failures reach the catch below: validation, the adapter, input
                // logging and starting the run. Failures inside the running task surface through
                // the returned Task and are logged by LogCompletion.
                ValidateCommand();
                // The progress argument may be null, because the overloads without progress pass
                // null. The adapter maps each (Progress, report) pair through ProgressMapper.
                ProgressAdapter<SoftwareDownloadProgress>? progressAdapter = new ProgressAdapter<SoftwareDownloadProgress>(progress, ProgressMapper);
                LogInputsToApiLog($"Tea2.{nameof(SoftwareDownload)}.{nameof(ExecuteAsync)}");
                return executor.RunAsync<Progress>(cancellationToken, progressAdapter);
            }
            catch (Exception exception) // Log to API log and rethrow
            {
                // The exception is written to the API log and then rethrown unchanged, keeping its
                // stack trace.
                BothLogs.TryLog(() => APILog.API("Tea2.SoftwareDownload.ExecuteAsync: Exception:{0}", exception));
                throw;
            }
        }

        /// <summary>
        /// Asynchronously executes this SoftwareDownload command.
        /// </summary>
        /// <param name="progress">Progress object to call with partial results.</param>
        /// <returns>Downloaded software.</returns>
        /// <exception cref="Exception">Any implementation specific exception</exception>
        public Task<ISoftwareDownloadResults> ExecuteAsync(IProgress<SoftwareDownloadProgress> progress) =>
            this.ExecuteAsync(progress, CancellationToken.None);

        /// <summary>
        /// Asynchronously executes this SoftwareDownload command.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token to use for the command.</param>
        /// <returns>Downloaded software.</returns>
        /// <exception cref="Exception">Any implementation specific exception</exception>
        public Task<ISoftwareDownloadResults> ExecuteAsync(CancellationToken cancellationToken) =>
            this.ExecuteAsync(null, cancellationToken);

        /// <summary>
        /// Asynchronously executes this SoftwareDownload command.
        /// </summary>
        /// <returns>Downloaded software.</returns>
        /// <exception cref="Exception">Any implementation specific exception</exception>
        public Task<ISoftwareDownloadResults> ExecuteAsync() =>
            this.ExecuteAsync(null, CancellationToken.None);

        /// <summary>
        /// Either part may be missing. A null Progress gives 0 basis points, and a report that is
        /// not an ISoftwareDownloadProgress gives a null ProgressItem, which marks a new progress
        /// frame.
        /// </summary>
        private static SoftwareDownloadProgress ProgressMapper((Progress Progress, object Report) touple)
        {
            Progress progress = touple.Progress;
            return new SoftwareDownloadProgress(touple.Report as ISoftwareDownloadProgress, progress?.BasisPoints ?? 0);
        }

        /// <summary>
        /// Time monitor set to the hierarchy that holds the duration of the download. Time monitor is set when the command has finished and provides time from download start to finish including connecting. 
        /// </summary>
        public TimeMonitor Monitor => this.executor.Monitor;

        /// <summary>
        /// Writes statistics to a TextWriter
        /// </summary>
        /// <param name="results">instance returned from validation</param>
        /// <param name="writer">TextWriter to write to e.g. Console.Out</param>
        private static void Print(SoftwareDownloadResults results, TextWriter writer)
        {
            foreach (string line in results.CreateStatisticsReport())
            {
                writer.WriteLine(line);
            }
        }

        /// <summary>
        /// Writes statistics to log
        /// </summary>
        /// <param name="results">Statistics results struct</param>
        private static void LogStatistics(ISoftwareDownloadResults? results)
        {
            // A download without results has no statistics, so nothing is logged.
            if (results is null) return;
            foreach (var line in results.CreateStatisticsReport())
            {
                // Each line of the report becomes its own API log entry, so the column layout is
                // kept.
                BothLogs.TryLog(() => APILog.API(line));
            }
        }

        /// <summary>
        /// Holds every setting of a run and carries out the download on a pool thread. The outer
        /// command only validates its inputs and forwards them here.
        /// </summary>
        private sealed class Executable : IExecutable<ISoftwareDownloadResults, ISoftwareDownloadProgress>
        {
            /// <summary>
            /// Gets and sets the Executor associated with this executable.
            /// </summary>
            public Executor<ISoftwareDownloadResults, ISoftwareDownloadProgress> Executor { get; set; }

            public int Priority { get; set; }

            /// <summary>
            /// Used when the caller never sets ProgrammingBusSpeed.
            /// </summary>
            internal ProgrammingBusSpeed programmingBusSpeed = ProgrammingBusSpeed.APCI_BAUDRATE_9600;

            /// <summary>
            /// The fingerprint data forming the Tea2 fingerprint, including tester identity, date and 6 optional bytes
            /// </summary>
            public Fingerprint Fingerprint { get; set; }

            internal SoftwarePackage SoftwarePackage;

            internal IConnection Connection;

            /// <summary>
            /// If set, the nodes specified in the list of nodes to disable will disable broadcast messages.
            /// </summary>
            internal bool DisableBroadcast;
            internal IList<Tea2Node> ListOfNodesToDisable;

            public Task<ISoftwareDownloadResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
            {
                // Passing cancellationToken to Task.Run means that if it is already cancelled, the
                // delegate never runs and LogCompletion is not called.
                return Task.Run<ISoftwareDownloadResults>(() =>
                {
                    Exception? exception = null;
                    SoftwareDownloadResults? result = null;
                    try
                    {
                        // Broadcast is disabled on every listed node before any block is written.
                        // If one call throws, the download does not start and the error is
                        // rethrown.
                        if (DisableBroadcast && ListOfNodesToDisable != null)
                        {
                            // Uses the SAE J1587 timing of the connection when it has one, and the
                            // default J1587 timing otherwise.
                            ComProps comProps = Connection.Settings.CommunicationSettings is SaeJ1587Settings saeJ1587Settings
                                ? saeJ1587Settings.TimingSettings.comProps
                                : SaeJ1587Timing.Default.comProps;
                            var apciService = Tea2PlusContext.CommunicationBroker.GetApciCommunication(Connection);
                            foreach (Tea2Node node in ListOfNodesToDisable)
                            {
                                apciService.DisableBroadcast(node.Mid, comProps);
                            }
                        }
                        // Priority is taken from the command, so other commands cannot interrupt
                        // the transfer.
                        WriteBlockTask writeBlockTask = new WriteBlockTask(Connection, Fingerprint, programmingBusSpeed, SoftwarePackage, Priority);
                        // Sharing the executor's monitor is how the command's Monitor gets the
                        // download's timing.
                        writeBlockTask.TimeMonitor = Executor.Monitor;
                        // Progress is passed on only when it is the command's ProgressAdapter; any
                        // other reporter becomes null and receives nothing. The driver is disposed
                        // before the result is returned.
                        using (TaskDriver<SoftwareDownloadProgress> driver = new TaskDriver<SoftwareDownloadProgress>(writeBlockTask, cancellationToken, progress as ProgressAdapter<SoftwareDownloadProgress>))
                        {
                            driver.Execute();
                            result = writeBlockTask.GetResult();
                        }
                        return result;
                    }
                    catch (Exception e)
                    {
                        exception = e;
                        // The exception is remembered only for LogCompletion; the caller still
                        // gets the original exception through the task.
                        throw;
                    }
                    finally 
                    { 
                        // Runs on success, failure and cancellation alike, so each started
                        // download leaves exactly one completion line at most.
                        LogCompletion(cancellationToken.IsCancellationRequested, exception, result); 
                    }
                }, cancellationToken);
            }

            public void LogCompletion(bool isCancelled, Exception? exception, SoftwareDownloadResults? softwareDownloadResults)
            {
                try
                {
                    // Cancellation takes precedence, so an exception caused by cancelling is
                    // logged as "Cancelled" and not as an error.
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() => APILog.API($"SoftwareDownload.Completion: Cancelled"));
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(() => APILog.API("SoftwareDownload.Completion: Error: {0}", exception.Message));
                    }
                    else if(softwareDownloadResults != null)
                    {
                        BothLogs.TryLog(() => APILog.API($"SoftwareDownload.Completion: Completed Ok"));
                    }
                }
                catch { }
            }
        }
    }
}
