/*
 * Holds the shared setup and execution plumbing for a fault-reading request. The public properties
 * forward into an inner Executable object, which stores the connection, filter, data sources,
 * fault properties and priority. An Executor wraps that Executable and runs its execute delegate
 * on the thread pool, logging the outcome to the API log. Subclasses implement ExecuteAsync.
 * ValidateCommand and ValidateCommandForNode throw InvalidOperationException when the chosen
 * properties, filter, data sources or node do not fit together, while the ExecuteNoValidationAsync
 * overloads run the executor without any of these checks.
 */
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Commands.Fault;
using static Torronix.ApciPlus.Utilities.Async;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Logging;
using Task = System.Threading.Tasks.Task;


namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    /// <summary>
    /// IMonitorable is met by the Monitor property, which exposes the executor's TimeMonitor.
    /// </summary>
    public abstract class Tea2PlusFaultRequestBase : IMonitorable
    {
        /// <summary>
        /// The private log traces constructors and methods and wraps every thrown exception through
        /// Fatal before it is thrown.
        /// </summary>
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusFaultRequestBase)));
        /// <summary>
        /// Static and shared by all instances; WriteApiLog writes one completion line per run to
        /// this "API" log.
        /// </summary>
        internal static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));

        /// <summary>
        /// A state holder plus run logic handed to the Executor. The Executor setter is write-only,
        /// so the executor can attach itself without reading it back.
        /// </summary>
        internal class Executable : IExecutable<IFaultResults, IList<IFault>>
        {
            /// <summary>
            /// Runs synchronously with a token and a progress sink, and returns the results.
            /// ExecuteAsync moves the call onto the thread pool.
            /// </summary>
            internal Func<System.Threading.CancellationToken, IProgress<(Progress progress, object sender)>, IFaultResults> execute;


            public Executor<IFaultResults, IList<IFault>> executor;
            public Executor<IFaultResults, IList<IFault>> Executor { set { executor = value; } }

            /// <summary>
            /// The progress is converted with `as`, so when T is not Progress the cast yields null
            /// and execute gets no progress sink. Task.Run receives the token, so a token already
            /// cancelled before start cancels the task without running the delegate, and then no
            /// API log line is written.
            /// </summary>
            public Task<IFaultResults> ExecuteAsync<T>(System.Threading.CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
            {
                // API logging for error handling, difficult to test automatically
                return Task.Run(() =>
                {
                    // These locals sit outside the try so the finally block can report whichever
                    // of them was set.
                    IFaultResults resultAPI = null;
                    Exception exceptionAPI = null;
                    try
                    {
                        resultAPI = execute(cancellationToken, progress as IProgress<(Progress progress, object sender)>);
                        return resultAPI;
                    }
                    catch (Exception exception)
                    {
                        exceptionAPI = exception;
                        // A bare throw keeps the original stack trace and faults the returned
                        // task, after the finally block has logged the error.
                        throw;
                    }
                    finally
                    {
                        // Cancellation is tested first, so a run that returned results while its
                        // token was cancelled is still logged as Cancelled.
                        WriteApiLog(nameof(Tea2PlusFaultRequest), cancellationToken.IsCancellationRequested, exceptionAPI, resultAPI);
                    }

                }, cancellationToken);
            }

            // API logging for error handling, difficult to test automatically
            private static void WriteApiLog(string command, bool isCancelled, Exception exception, IFaultResults faultResult)
            {
                // For example, a run with three faults produces "Tea2PlusFaultRequest.Completion:
                // Result: 3 faults".
                string logText = command + ".Completion: ";

                if (isCancelled)
                {
                    logText += "Cancelled";
                }
                else if (exception != null)
                {
                    logText += "Error: " + exception.Message;
                }
                else if (faultResult != null)
                {
                    logText += $"Result: {faultResult.Count} faults";
                }
                else
                {
                    logText += "Unexpected null result";
                }

                // The message is built before the call, and the write itself is passed as a lambda
                // to BothLogs.TryLog.
                BothLogs.TryLog(() => APILog.API(logText));
            }

            internal Torronix.ApciPlus.Communication.IConnection Connection;
            internal Tea2PlusNode Node;
            internal IVehicle Vehicle;
            internal IFaultFilter Filter;

            /// <summary>
            /// Each typed lookup returns the first entry in DataSources that implements the
            /// interface, or null when none does. One object implementing several interfaces can
            /// therefore fill several roles, and with duplicates the earlier list entry wins.
            /// </summary>
            internal IDtcDataSource DtcDataSource
            {
                get
                {
                    return DataSources.FirstOrDefault(d => d is IDtcDataSource) as IDtcDataSource;
                }
            }

            internal IFailureComponentDataSource FailureComponentDataSource
            {
                get
                {
                    return DataSources.FirstOrDefault(d => d is IFailureComponentDataSource) as IFailureComponentDataSource;
                }
            }

            internal IParameterDataSource ParameterDataSource
            {
                get
                {
                    return DataSources.FirstOrDefault(d => d is IParameterDataSource) as IParameterDataSource;
                }
            }

            public int Priority { get; set; }

            internal ITextDataSource TextDataSource
            {
                get
                {
                    return DataSources.FirstOrDefault(d => d is ITextDataSource) as ITextDataSource;
                }
            }

            /// <summary>
            /// This is the same list instance that the public DataSources property returns, so
            /// callers register sources by adding to it.
            /// </summary>
            internal IList<IDataSource> DataSources = new List<IDataSource>();
            /// <summary>
            /// By default only the Status property is requested.
            /// </summary>
            internal Tea2PlusFaultProperties Properties = new Tea2PlusFaultProperties(FaultProperty.Status, null);
            internal bool isUsingScriptBuilderHash = false;
            internal List<byte[]> hashLookup = null;
            internal bool RequestUserDefinedDtc;
        }

        internal Executable executable;

        private Executor<IFaultResults, IList<IFault>> executor;

        /// <summary>
        /// Execute the Tea2Plus request 
        /// </summary>
        /// <param name="progress">Optional IProgress for reporting progress</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Returns an IFaultResults</returns>
        /// <exception cref="OperationCanceledException"/>
        public abstract Task<IFaultResults> ExecuteAsync(IProgress<FaultRequestProgress> progress, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Both constructors go through Init inside a constructor log scope, so every instance
        /// starts with a fresh Executable and Executor.
        /// </summary>
        protected Tea2PlusFaultRequestBase()
        {
            using (log.privateLog.Constructor())
            {
                Init(null);
            }
        }

        protected Tea2PlusFaultRequestBase(IConnection connection)
        {
            using (log.privateLog.Constructor())
            {
                Init(connection);
            }
        }

        public IConnection Connection
        {
            get { return executable.Connection; }
            set { executable.Connection = value; }
        }

        /// <summary>
        /// Gets/sets the execution priority. 
        /// Jobs with lower priority values are executed before jobs with higher priority values. 
        /// </summary>
        public int Priority
        {
            get { return executable.Priority; }
            set { executable.Priority = value; }
        }

        public IList<IDataSource> DataSources
        {
            get
            {
                return executable.DataSources;
            }
        }

        public IDtcDataSource DtcDataSource
        {
            get
            {
                return executable.DtcDataSource;
            }
        }

        public IFailureComponentDataSource FailureComponentDataSource
        {
            get
            {
                return executable.FailureComponentDataSource;
            }
        }

        public IParameterDataSource ParameterDataSource
        {
            get
            {
                return executable.ParameterDataSource;
            }
        }


        /// <summary>
        /// Only null, DtcStatusByteMaskFilter, DtcFilter, DoidFilter and StatusFilter are accepted.
        /// Any other IFaultFilter throws ArgumentException, and null clears the filter.
        /// </summary>
        public IFaultFilter Filter
        {
            get { return executable.Filter; }
            set
            {
                executable.Filter = value switch
                {
                    null => null,
                    DtcStatusByteMaskFilter statusFilter => statusFilter,
                    DtcFilter dtcFilter => dtcFilter,
                    DoidFilter doidFilter => doidFilter,
                    StatusFilter tea2PlusStatusFilter => tea2PlusStatusFilter,
                    _ => throw log.Fatal(new ArgumentException("Filter is not DtcStatusByteMaskFilter, DtcFilter or DoidFilter."))
                };
            }
        }

        /// <summary>
        /// Any other IFaultProperties implementation throws. Null throws too, because the type
        /// pattern never matches null.
        /// </summary>
        public IFaultProperties Properties
        {
            get { return executable.Properties; }
            set
            {
                if (value is Tea2PlusFaultProperties tea2PlusFaultProperties)
                {
                    executable.Properties = tea2PlusFaultProperties;
                }
                else
                {
                    throw log.Fatal(new ArgumentException("Must be a Tea2PlusFaultProperties."));
                }
            }
        }


        public TimeMonitor Monitor
        {
            get { return executor.Monitor; }
        }

        private void Init(IConnection connection)
        {
            executable = new Executable();
            executor = new Executor<IFaultResults, IList<IFault>>(executable);
            Connection = connection;
        }

        /// <summary>
        /// Wraps the caller's progress in a ProgressAdapter that converts each raw tuple with
        /// ProgressMapper. The executor's task is returned directly, so the log scope named after
        /// ExecuteAsync closes when the task is handed back, not when it finishes.
        /// </summary>
        protected Task<IFaultResults> ExecuteNoValidationAsync(IProgress<FaultRequestProgress> progress, System.Threading.CancellationToken cancellationToken)
        {
            using (log.privateLog.Method(nameof(ExecuteAsync)))
            {
                ProgressAdapter<FaultRequestProgress> progressAdapter = new ProgressAdapter<FaultRequestProgress>(progress, ProgressMapper);
                return executor.RunAsync(cancellationToken, progressAdapter);
            }
        }

        /// <summary>
        /// The convenience overloads that follow pass a null progress and/or the default token,
        /// which can never be cancelled.
        /// </summary>
        protected async Task<IFaultResults> ExecuteNoValidationAsync(IProgress<FaultRequestProgress> progress)
        {
            return await ExecuteNoValidationAsync(progress, default);
        }

        protected async Task<IFaultResults> ExecuteNoValidationAsync(System.Threading.CancellationToken cancellationToken)
        {
            return await ExecuteNoValidationAsync(null, cancellationToken);
        }

        protected async Task<IFaultResults> ExecuteNoValidationAsync()
        {
            return await ExecuteNoValidationAsync(null, default);
        }

        /// <summary>
        /// The sender is cast with `as`, so a sender that is not an IList&lt;IFault&gt; comes
        /// through as a null fault list. The percentage is copied unchanged.
        /// </summary>
        private static FaultRequestProgress ProgressMapper((Progress progress, object sender) touple)
        {
            Progress progress = touple.progress;
            object sender = touple.sender;
            return new FaultRequestProgress(sender as IList<IFault>, progress.Percentage);
        }

        public bool RequestUserDefinedDtc
        {
            get
            {
                return executable.RequestUserDefinedDtc;
            }
            set
            {
                executable.RequestUserDefinedDtc = value;
            }
        }


        /// <summary>
        /// A connection is required only when some property flag is set; with Flags equal to zero,
        /// a null connection passes. The checks that follow run in order, and the first failure
        /// throws. The method is virtual so subclasses can add their own checks.
        /// </summary>
        internal virtual void ValidateCommand()
        {
            // check Connection only if any of it's services is used
            if ((executable.Properties.Flags != 0) && (executable.Connection == null))
            {
                throw log.Fatal(new InvalidOperationException("Connection must not be null."));
            }

            ValidateDataSourceRequirements();
            ValidateRecordNumbers();
            ValidateFilterRequirements();
        }

        /// <summary>
        /// The node must be non-null and a Tea2PlusNode. When DOID, DOID texts or snapshot data are
        /// requested, or a DoidFilter is set, it also needs a NodeName and an MswPartnumber.
        /// </summary>
        protected void ValidateCommandForNode(INode genericNode)
        {
            if (genericNode == null)
            {
                throw log.Fatal(new InvalidOperationException("Node is required."));
            }

            var node = genericNode as Tea2PlusNode ?? throw log.Fatal(new InvalidOperationException("Tea2PlusNode is required."));

            if ((executable.Properties.Flags.HasFlag(FaultProperty.Doid)) || (executable.Properties.Flags.HasFlag(FaultProperty.DoidTranslatedTexts))
                || (executable.Properties.Flags.HasFlag(FaultProperty.SnapshotData)) || executable.Filter is DoidFilter)
            {
                //if node name from MSW is null
                if (node.NodeName == null)
                {
                    throw log.Fatal(new InvalidOperationException("Node name required when requesting DOID or snapshot, or when using DOID filter."));
                }
                else if (string.IsNullOrEmpty(node.MswPartnumber))
                {
                    throw log.Fatal(new InvalidOperationException("MSW required when requesting DOID or snapshot, or when using DOID filter."));
                }
            }

        }

        /// <summary>
        /// A record number counts as valid only when it is a defined enum member. For example, an
        /// undefined value 7 is reported as "0x07". Snapshot data also needs a parameter data
        /// source.
        /// </summary>
        private void ValidateRecordNumbers()
        {
            if (executable.Properties.Flags.HasFlag(FaultProperty.SnapshotData))
            {
                if (!Enum.IsDefined(typeof(SnapshotRecordNumber), executable.Properties.SnapshotRecordNumber))
                {
                    throw log.Fatal(new InvalidOperationException($"Snapshot record 0x{(byte)executable.Properties.SnapshotRecordNumber:x2} is not valid."));
                }

                if (ParameterDataSource == null)
                {
                    throw log.Fatal(new InvalidOperationException("No parameter data source defined."));
                }
            }

            if (executable.Properties.Flags.HasFlag(FaultProperty.ExtendedData))
            {
                if (!Enum.IsDefined(typeof(ExtendedDataRecordNumber), executable.Properties.ExtendedDataRecordNumber))
                {
                    throw log.Fatal(new InvalidOperationException($"Extended data record 0x{(byte)executable.Properties.ExtendedDataRecordNumber:x2} is not valid."));
                }
            }
        }

        /// <summary>
        /// DtcFilter and DoidFilter each need snapshot data, extended data, or both. DoidFilter
        /// additionally needs a failure component data source.
        /// </summary>
        private void ValidateFilterRequirements()
        {
            if (executable.Filter is DtcFilter && (!executable.Properties.Flags.HasFlag(FaultProperty.SnapshotData) && !executable.Properties.Flags.HasFlag(FaultProperty.ExtendedData)))
            {
                throw log.Fatal(new InvalidOperationException("DtcFilter requires selecting snapshot and/or extended data"));
            }
            if (executable.Filter is DoidFilter)
            {
                if (!executable.Properties.Flags.HasFlag(FaultProperty.SnapshotData) && !executable.Properties.Flags.HasFlag(FaultProperty.ExtendedData))
                {
                    throw log.Fatal(new InvalidOperationException("DoidFilter requires selecting snapshot and/or extended data"));
                }

                if (FailureComponentDataSource == null)
                {
                    throw log.Fatal(new InvalidOperationException($"When using DoidFilter a FailureComponentDataSource is needed."));
                }
            }

            // Requesting user-defined DTCs requires a DtcStatusByteMaskFilter, so this check also
            // throws when the filter is null.
            if (executable.RequestUserDefinedDtc && executable.Filter is not DtcStatusByteMaskFilter)
            {
                throw log.Fatal(new InvalidOperationException("DtcStatusByteMaskFilter required when requesting User Defined DTCs"));
            }

        }

        /// <summary>
        /// Translated failure-type or status-byte texts need a DTC data source. DOID and DOID texts
        /// need a failure component data source.
        /// </summary>
        private void ValidateDataSourceRequirements()
        {
            if (executable.Properties.Flags.HasFlag(FaultProperty.FailureTypeByteTranslatedTexts) || executable.Properties.Flags.HasFlag(FaultProperty.StatusByteTranslatedTexts))
            {
                if (DtcDataSource == null)
                {
                    throw log.Fatal(new InvalidOperationException("No dtc data source defined."));
                }
            }
            if (executable.Properties.Flags.HasFlag(FaultProperty.Doid) || executable.Properties.Flags.HasFlag(FaultProperty.DoidTranslatedTexts))
            {
                if (FailureComponentDataSource == null)
                {
                    throw log.Fatal(new InvalidOperationException("No failure component data source defined."));
                }
            }
        }
    }
}
