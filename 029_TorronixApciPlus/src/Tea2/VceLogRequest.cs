/*
 * Reads log MIDs and their log records from a device over an APCI connection as a cancellable
 * background command. VceLogRequest keeps its settings (connection, request flags, MID list, array
 * size, priority) in a nested Executable and hands that object to an Executor. ExecuteAsync checks
 * the flags against the MID list, wraps the caller's progress reporter and starts the run. The run
 * either asks the device for all MIDs or uses the configured list. If log data is requested, it
 * then reads each MID's records one at a time and reports a percentage. VceLogResults gathers the
 * MIDs, the records grouped by MID and the non-fatal errors, and sums the record counts that the
 * percentage is based on.
 */
using System.Collections.Generic;
using System.Text;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Torronix.ApciPlus.Tea2Plus;
using VceLogRequestProgress = Torronix.ApciPlus.Architecture.Commands.VceLogRequest.VceLogRequestProgress;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;

namespace Torronix.ApciPlus.Tea2
{
    public class VceLogRequest : ICommand
    {
        /// <summary>
        /// Holds all request state. The public properties below forward to it, so the command and
        /// the executor read the same values.
        /// </summary>
        private Executable executable;
        /// <summary>
        /// Built around the executable in Init. Every ExecuteAsync overload ends in its RunAsync.
        /// </summary>
        private Executor<IVceLogResults, INode> executor;

        /// <summary>
        /// This form leaves Connection unset. It must be assigned before ExecuteAsync, or
        /// validation throws.
        /// </summary>
        public VceLogRequest() : this(null)
        {

        }

        public VceLogRequest(IConnection connection)
        {
            using (log.privateLog.Constructor())
            {
                Init(connection);
            }
        }

        private void Init(IConnection connection)
        {
            // Each command instance gets its own Executable, so separate commands do not share MID
            // lists or settings.
            this.executable = new Executable();
            this.executor = new Utilities.Async.Executor<IVceLogResults, INode>(this.executable);

            if (connection != null)
            {
                Connection = connection;
            }
        }

        public RequestProperties Properties
        {
            get => executable.RequestProperties;
            set => executable.RequestProperties = value;
        }

        /// <summary>
        /// Joins the nodes' string forms with ", " for the API log, so three MIDs give "a, b, c". A
        /// null list gives an empty string.
        /// </summary>
        string GetNodeStringForDebug()
        {
            if (this.executable.Nodes == null)
                return string.Empty;
            StringBuilder stringBuilder = new StringBuilder("");
            foreach (VceLogMid node in this.executable.Nodes)
            {
                if (stringBuilder.Length != 0)
                    stringBuilder.Append(", ");
                stringBuilder.Append(node);
            }
            return stringBuilder.ToString();
        }

        private void ValidateCommand()
        {
            if (executable.Connection == null)
            {
                throw log.Fatal(new System.InvalidOperationException("Connection must not be null."));
            }

            // Masks off everything except the two request bits. A value with neither bit set falls
            // to default and passes unchecked.
            switch (Properties & (RequestProperties.GetLogMids | RequestProperties.GetLogData))
            {
                // Whenever MIDs are fetched from the device, the run ignores Nodes. A non-empty
                // Mids list would therefore be silently unused, so it is rejected.
                case (RequestProperties.GetLogMids | RequestProperties.GetLogData):
                case RequestProperties.GetLogMids:
                    if (Mids.Count > 0)
                    {
                        throw log.Fatal(new System.InvalidOperationException(
                                    "Ambigous: Log Mids shall be retrieved but there are items in the Mids list. Mids are expected to be empty when requesting mids that have log data."));
                    }
                    break;
                // A data-only request takes its MIDs from the Mids list, so an empty list would
                // read nothing.
                case RequestProperties.GetLogData:
                    if (Mids.Count == 0)
                    {
                        throw log.Fatal(new System.InvalidOperationException(
                                    "There must be at least one VceLogMid in the Mids collection to request only log data."));
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Validation errors are logged and rethrown here, synchronously, before any task exists,
        /// rather than coming back as a faulted task.
        /// </summary>
        public System.Threading.Tasks.Task<IVceLogResults> ExecuteAsync(System.IProgress<VceLogRequestProgress> progress, 
                                                                         System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                ValidateCommand();

                // ProgressMapper turns the executor's internal Progress values into the public
                // VceLogRequestProgress type for the caller.
                var ProgressAdapter = new ProgressAdapter<VceLogRequestProgress>(progress, ProgressMapper);

                BothLogs.TryLog(() =>
                {
                    APILog.API("VceLogRequest.ExecuteAsync: Nodes:{0}", GetNodeStringForDebug());
                });

                return executor.RunAsync<Progress>(cancellationToken, ProgressAdapter);
            }
            catch (System.Exception ex)
            {
                BothLogs.TryLog(() =>
                {
                    APILog.API("VceLogRequest.ExecuteAsync: Exception:{0}", ex);
                });
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }
        /// <summary>
        /// The remaining overloads fill in a null reporter and/or a default token, which is never
        /// cancelled.
        /// </summary>
        public System.Threading.Tasks.Task<IVceLogResults> ExecuteAsync(System.IProgress<VceLogRequestProgress> progress)
        {
            return ExecuteAsync(progress, default(System.Threading.CancellationToken));
        }

        public System.Threading.Tasks.Task<IVceLogResults> ExecuteAsync(System.Threading.CancellationToken cancellationToken)
        {
            return ExecuteAsync(null, cancellationToken);
        }

        public System.Threading.Tasks.Task<IVceLogResults> ExecuteAsync()
        {
            return ExecuteAsync(null, default(System.Threading.CancellationToken));
        }

        /// <summary>
        /// APILog traces calls and completions. log records the fatal validation errors and
        /// constructor scope.
        /// </summary>
        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(VceLogRequest)));
        /// <summary>
        /// Only the percentage is carried over; the second tuple element is discarded.
        /// </summary>
        private static VceLogRequestProgress ProgressMapper((Progress arg, object _) tuple)
        {
            return new VceLogRequestProgress(tuple.arg.Percentage);
        }

        #region ICommand Implementation

        public int Priority
        {
            get => executable.Priority;
            set => executable.Priority = value;
        }

        public IConnection Connection
        {
            get => executable.Connection;
            set => executable.Connection = value;
        }

        #endregion

        /// <summary>
        /// The getter returns the internal list itself, so a caller's edits to it change what gets
        /// requested. The setter copies through SetMids.
        /// </summary>
        public List<VceLogMid> Mids
        {
            get => executable.Nodes;
            set => SetMids(value);
        }

        /// <summary>
        /// Passed unchanged to every first and next log-data call. Defaults to 2000.
        /// </summary>
        public uint DataArraySize
        {
            get => executable.DataArraySize;
            set => executable.DataArraySize = value;
        }

        /// <summary>
        /// Builds a new list holding a new VceLogMid made from each entry, so later adds or removes
        /// on the caller's list do not affect the request.
        /// </summary>
        public void SetMids(List<VceLogMid> mids)
        {
            if (mids == null)
            {
                throw new System.ArgumentException("Mids list must not be null.");
            }

            executable.Nodes = new List<VceLogMid>();

            foreach (var mid in mids)
            {
                executable.Nodes.Add(new VceLogMid(mid));
            }
        }

        /// <summary>
        /// GetMidsAndData is the two other bits combined: 1 | 2 = 3.
        /// </summary>
        [System.Flags]
        public enum RequestProperties
        {
            GetLogMids = 1,
            GetLogData = 2,
            GetMidsAndData = 3,
        }

        private sealed class Executable : Utilities.Async.IExecutable<IVceLogResults, INode>
        {
            internal List<VceLogMid> Nodes = new List<VceLogMid>();
            internal uint DataArraySize = 2000;
            /// <summary>
            /// By default a request fetches both MIDs and their data.
            /// </summary>
            internal RequestProperties RequestProperties = RequestProperties.GetMidsAndData;
            internal IConnection Connection;
            private Executor<IVceLogResults, INode> executor;

            /// <summary>
            /// Progress counters live in fields so they carry across MIDs. The total comes from the
            /// MID record counts, the current count grows with each record read, and percentage is
            /// the last value reported.
            /// </summary>
            private int TotalNumberOfLogX;
            private int CurrentNUmberOfLogX;
            private int percentage;

            public System.Threading.Tasks.Task<IVceLogResults> ExecuteAsync<T>(System.Threading.CancellationToken cancellationToken,
                                                                                System.IProgress<(T, object)> progress = null)
            {
                // Task.Run is given the token, so a token already cancelled before start yields a
                // cancelled task without running the body.
                return System.Threading.Tasks.Task.Run<IVceLogResults>(() =>
                {
                    System.Exception logException = null;
                    VceLogResults results = null;
                    try
                    {
                        cancellationToken.ThrowIfCancellationRequested();

                        // Reports go out only when progress is the adapter built in
                        // VceLogRequest.ExecuteAsync. For any other reporter type the cast gives
                        // null and every report is skipped.
                        var ProgressAdapter = progress as ProgressAdapter<VceLogRequestProgress>;

                        this.percentage = 1;
                        // Reporting 1% first shows the run has started before any device traffic.
                        ProgressAdapter?.Report((new Progress(1), null));

                        var apci = Tea2PlusContext.CommunicationBroker.GetApciCommunication(Connection);

                        // Uses the SAE J1587 timing from the connection when its settings are of
                        // that type, otherwise the default timing.
                        ComProps comProps =
                            (Connection.Settings.CommunicationSettings as SaeJ1587Settings)?.TimingSettings.comProps ??
                            SaeJ1587Timing.Default.comProps;

                        results = new VceLogResults();

                        if ((RequestProperties & RequestProperties.GetLogMids) > 0)
                        {
                            // The device supplies the MID list. A MID reported twice makes Fill
                            // throw from Dictionary.Add.
                            VceLogMid[] logs = apci.GetAllVceLogMids(comProps, out var midErrors);
                            results.Fill(midErrors);
                            results.Fill(logs);
                        }
                        else
                        {
                            // Without GetLogMids, the configured Nodes are used as they are, and
                            // their NumberOfLogX values set the progress total.
                            results.Fill(Nodes.ToArray());
                        }

                        TotalNumberOfLogX = results.TotalNumberOfLogX;
                        
                        if ((RequestProperties & RequestProperties.GetLogData) > 0)
                        {
                            foreach (var mid in results.VceLogMids)
                            {
                                // mid.Key is the MID byte. Records are read MID by MID in
                                // dictionary order.
                                VceLogData[] logdata = GetAllVceLogData(apci, mid.Key, comProps, 
                                                                        DataArraySize, ProgressAdapter, cancellationToken,
                                                                        out var dataError);

                                if (logdata == null)
                                {
                                    return null;
                                }

                                // Records read before the failure are still filled in below. The
                                // error is wrapped with the MID so the caller can tell which one
                                // broke.
                                if (dataError != null)
                                {
                                    results.Fill(
                                            new System.Exception(
                                                    $"Error when reading from Mid {mid}",
                                                    dataError));
                                }

                                results.Fill(logdata);
                            }
                        }
                        
                        // 100% is reported only when the body finishes without an exception.
                        ProgressAdapter?.Report((new Progress(100), null));

                    }
                    catch (System.Exception ex)
                    {
                        // Kept so the finally block can log the failure before it propagates.
                        logException = ex;
                        throw;
                    }
                    finally
                    {
                        // Runs on success, failure and cancellation alike, so every run leaves one
                        // completion entry.
                        LogCompletion(cancellationToken.IsCancellationRequested, logException, results);
                    }
                    return results;

                }, cancellationToken: cancellationToken);
            }

            [System.Obsolete("Untested Ported Code, throws NotSupportedException")]
            private VceLogData[] GetAllVceLogData(IApciService apci, byte mid, ComProps comProps,
                                                    uint dataArraySize,
                                                    ProgressAdapter<VceLogRequestProgress> progressAdapter,
                                                    System.Threading.CancellationToken cancellationToken,
                                                    out System.Exception partialError)
            {
                List<VceLogData> results = new List<VceLogData>();

                partialError = null;

                // An exception from this first call is not caught here. It propagates to
                // ExecuteAsync and fails the whole run.
                VceLogData data = apci.VCEGetFirstLogData(mid, comProps, dataArraySize); 

                while (null != data)
                {
                    try
                    {
                        // The record is counted and kept before the cancellation check, so the one
                        // just read stays in the result.
                        CurrentNUmberOfLogX++;
                        results.Add(data);

                        // Cancellation is caught below like any other error. It ends this MID's
                        // loop with the records read so far instead of propagating from here.
                        cancellationToken.ThrowIfCancellationRequested();

                        // When more records arrive than were announced, or the total is zero, the
                        // percentage creeps up by one per record and stops at 99. This branch also
                        // avoids dividing by zero.
                        if (CurrentNUmberOfLogX > TotalNumberOfLogX)
                        {
                            if(++percentage >= 100)
                            {
                                percentage = 99;
                            }
                        }
                        else
                        {
                            // For example, a total of 200 with 50 read gives 99 * 50 / 200 = 4950
                            // / 200 = 24 in integer division. The factor 99 keeps 100 for
                            // completion.
                            percentage = (99 * CurrentNUmberOfLogX) / TotalNumberOfLogX;
                        }

                        progressAdapter?.Report((new Progress(percentage), null));

                        data = apci.VCEGetNextLogData(mid, comProps, dataArraySize);
                    }
                    catch (System.Exception ex)
                    {
                        // The first failure ends the loop and is handed back as a partial error
                        // beside the records already collected.
                        partialError = ex;
                        break;
                    }
                }

                return results.ToArray();
            }

            /// <summary>
            /// Cancellation takes precedence over an exception. With neither and null results,
            /// nothing is logged. The empty catch keeps a logging failure from replacing the run's
            /// own outcome.
            /// </summary>
            public void LogCompletion(bool isCancelled, System.Exception exception, VceLogResults faultCountResults)
            {
                try
                {
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() => VceLogRequest.APILog.API("VceLogRequest.Completion: Cancelled"));
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(() => VceLogRequest.APILog.API("VceLogRequest.Completion: Error: {0}", exception));
                    }
                    else if (faultCountResults != null)
                    {
                        BothLogs.TryLog(() => VceLogRequest.APILog.API("VceLogRequest.Completion: Result: OK"));
                    }

                }
                catch { }
            }

            public Executor<IVceLogResults, INode> Executor
            {
                set
                {
                    executor = value;
                }
            }

            public int Priority { get; set; }
        }
    }

    public class VceLogResults : IVceLogResults
    {
        public Dictionary<byte, VceLogMid> VceLogMids { get; internal set; }
        public Dictionary<byte, List<VceLogData>> VceLogData { get; internal set; }

        public List<System.Exception> Errors { get; internal set; }

        /// <summary>
        /// Running sum of NumberOfLogX over every MID filled in. It gives the progress total.
        /// </summary>
        public int TotalNumberOfLogX = 0;

        /// <summary>
        /// Starts with empty collections. Each Fill also recreates its collection if an internal
        /// setter left it null.
        /// </summary>
        internal VceLogResults()
        {
            Errors = new List<System.Exception>();
            VceLogData = new Dictionary<byte, List<VceLogData>>();
            VceLogMids = new Dictionary<byte, VceLogMid>();
        }

        internal void Fill(List<System.Exception> errors)
        {
            if (Errors == null)
            {
                Errors = new List<System.Exception>();
            }

            Errors.AddRange(errors);
        }

        internal void Fill(System.Exception error)
        {
            if (Errors == null)
            {
                Errors = new List<System.Exception>();
            }

            Errors.Add(error);
        }

        /// <summary>
        /// For example, MIDs announcing 3 and 5 records give a total of 8. A repeated MID makes
        /// Dictionary.Add throw, after its count has already been added to the total.
        /// </summary>
        internal void Fill(VceLogMid[] mids)
        {
            if (VceLogMids == null)
            {
                VceLogMids = new Dictionary<byte, VceLogMid>();
            }

            foreach (VceLogMid mid in mids)
            {
                TotalNumberOfLogX += (int)mid.NumberOfLogX;
                VceLogMids.Add(mid.Mid, mid);
            }
        }

        /// <summary>
        /// Groups records by their Mid in arrival order, creating a list the first time each MID
        /// appears.
        /// </summary>
        internal void Fill(VceLogData[] datas)
        {
            if (VceLogData == null)
            {
                VceLogData = new Dictionary<byte, List<VceLogData>>();
            }

            foreach (VceLogData data in datas)
            {
                List<ApciWrapper.VceLogData> logDatas = null;
                // An existing list for this MID is reused; the empty branch has nothing more to
                // do.
                if (VceLogData.TryGetValue(data.Mid, out logDatas))
                {
                    //Ignore
                }
                else
                {
                    logDatas = new List<ApciWrapper.VceLogData>();
                    VceLogData.Add(data.Mid, logDatas);
                }

                logDatas.Add(data);
            }
        }
    }
}
