/*
 * Detects which vehicle communication architectures can be reached through an adapter and reports
 * them as ArchitectureResults. The public properties only read and write a private Executable,
 * which holds every setting, and an Executor built over that Executable runs it. ExecuteAsync
 * checks that an adapter is set, wraps the caller's progress in a ProgressAdapter that maps raw
 * progress into ArchitectureRequestProgressChangeArgs, logs the timing inputs, and hands off to
 * the Executor. On a worker thread the Executable can first open an I/O connection on a Uwa
 * adapter, then builds and drives an ArchitectureRequestTask. In every case it then closes its
 * connections, disconnects the Uwa client and logs how the run ended.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Collections.Generic;
using System.ComponentModel;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Communication.Ethernet;
using Torronix.ApciPlus.Uwa0020;
using Torronix.ApciPlus.GenericRp1210;

namespace Torronix.ApciPlus.Tools
{
    public class ArchitectureRequest : ICommand
    {
        /// <summary>
        /// The "API" log gets the call inputs and the completion outcome. Both logs are static, so
        /// every instance writes to the same ones.
        /// </summary>
        private static readonly BothLogs apiLog = new BothLogs(new DoubleLog("API"));
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ArchitectureRequest)));
        /// <summary>
        /// All request state lives here, so settings made through the properties before
        /// ExecuteAsync are the ones the run uses.
        /// </summary>
        private Executable executable;
        private Executor<ArchitectureResults, ArchitectureResults> executor;

        public ArchitectureRequest()
        {
            using (log.privateLog.Constructor())
            {
                // Leaves Adapter null, so Adapter must be set before ExecuteAsync or
                // ValidateCommand throws.
                Init(null, new TimingParameters(true), null);
            }
        }

        public ArchitectureRequest(IEnumerable<uint> canIds)
        {
            using (log.privateLog.Constructor())
            {
                Init(null, new TimingParameters(true), canIds);
            }
        }

        public ArchitectureRequest(IAdapter adapter)
        {
            using (log.privateLog.Constructor())
            {
                Init(adapter, new TimingParameters(true), null);
            }
        }

        public ArchitectureRequest(IAdapter adapter, IEnumerable<uint> canIds)
        {
            using (log.privateLog.Constructor())
            {
                Init(adapter, new TimingParameters(true), canIds);
            }
        }

        public ArchitectureRequest(IAdapter adapter, TimingParameters timingParameters)
        {
            using (log.privateLog.Constructor())
            {
                Init(adapter, timingParameters, null);
            }
        }

        public ArchitectureRequest(IAdapter adapter, TimingParameters timingParameters, IEnumerable<uint> canIds)
        {
            using (log.privateLog.Constructor())
            {
                Init(adapter, timingParameters, canIds);
            }
        }

        private void Init(IAdapter adapter, TimingParameters timingParameters, IEnumerable<uint>? canIds)
        {
            // The Executable must exist before the assignments below, because each property setter
            // forwards to it.
            executable = new Executable();
            executor = new Executor<ArchitectureResults, ArchitectureResults>(executable);
            Adapter = adapter;
            TimingParameters = timingParameters;
            // A null canIds becomes an empty list, so the Executable never holds a null list.
            CanIds = canIds != null ? canIds.ToList() : new List<uint>();
        }

        public TimingParameters TimingParameters
        {
            get { return executable.TimingParameters; }
            set { executable.TimingParameters = value; }
        }

        public IEnumerable<uint> CanIds
        {
            get { return executable.CanIds; }
            set { executable.CanIds = value; }
        }

        public ArchitectureRequestProperties Properties
        {
            get { return executable.Properties; }
            set { executable.Properties = value; }
        }

        /// <summary>
        /// Adapter is the only precondition checked. Timing parameters and CAN ids are not
        /// validated here.
        /// </summary>
        private void ValidateCommand()
        {
            if (Adapter == null)
                throw log.Fatal(new InvalidOperationException("Adapter must not be null."));
        }

        /// <summary>
        /// The try block only catches exceptions thrown synchronously while RunAsync creates the
        /// task. A fault that happens later inside the returned task reaches the log through
        /// LogCompletion instead.
        /// </summary>
        public Task<ArchitectureResults> ExecuteAsync(IProgress<ArchitectureRequestProgressChangeArgs>? progress, CancellationToken cancellationToken=default)
        {
            ValidateCommand();
            var adapter = new ProgressAdapter<ArchitectureRequestProgressChangeArgs>(progress, ProgressMapper);
            LogInputsToApiLog("ArchitectureRequest.ExecuteAsync");
            try
            {
                return executor.RunAsync(cancellationToken, adapter);
            }
            catch (Exception exception)
            {
                BothLogs.TryLog(() => apiLog.API("ArchitectureRequest.ExecuteAsync: Exception: {0}", exception));
                throw;
            }
        }

        public Task<ArchitectureResults> ExecuteAsync(CancellationToken cancellationToken = default)
        {
            return ExecuteAsync(null, cancellationToken);
        }

        /// <summary>
        /// If State is null or not an ArchitectureResults, the `as` cast yields null and the event
        /// carries only the percentage.
        /// </summary>
        private static ArchitectureRequestProgressChangeArgs ProgressMapper((Progress Progress, object? State) touple) {
            var progress = touple.Progress.Percentage;
            var results = touple.State as ArchitectureResults;
            return new ArchitectureRequestProgressChangeArgs(progress, results);
        }

        /// <summary>
        /// Appends every entry followed by ", ", so the text keeps a trailing separator. For
        /// example, two J1939 results and an ISO 13400 result give "r1, r2, r3, ". When
        /// FoundAnyArchitecture is false, only "Empty" is written. This method is static so the
        /// nested Executable can call it.
        /// </summary>
        private static void WriteResultToLog(ArchitectureResults result, StringBuilder txt)
        {
            if (result.FoundAnyArchitecture)
            {
                if (result.J1587Results != null)
                {
                    foreach(var resultJ1587 in result.J1587Results)
                    {
                        txt.Append(resultJ1587);
                        txt.Append(", ");
                    }
                }
                if (result.Iso15765Results != null)
                {
                    foreach(var resultIso15765 in result.Iso15765Results)
                    {
                        txt.Append(resultIso15765);
                        txt.Append(", ");
                    }
                }
                if (result.J1939Results != null)
                {
                    foreach(var resultJ1939 in result.J1939Results)
                    {
                        txt.Append(resultJ1939);
                        txt.Append(", ");
                    }
                }
                if (result.Iso13400Result != null)
                {
                    txt.Append(result.Iso13400Result);
                    txt.Append(", ");
                }
            }
            else
            {
                txt.Append("Empty");
            }
            BothLogs.TryLog(() => apiLog.API(txt.ToString()));
        }

        /// <summary>
        /// Each timing value is logged through its own TryLog call, one indented line per
        /// parameter, under a header naming the calling method.
        /// </summary>
        private void LogInputsToApiLog(string callingMethod)
        {
            BothLogs.TryLog(() => apiLog.API(callingMethod + ": "));
            BothLogs.TryLog(() => apiLog.API("        TimingParameters:"));
            BothLogs.TryLog(() => apiLog.API("            P2Client:{0}", executable.TimingParameters.P2Client));
            BothLogs.TryLog(() => apiLog.API("            P2ClientExt:{0}", executable.TimingParameters.P2ClientExt));
            BothLogs.TryLog(() => apiLog.API("            P2Server:{0}", executable.TimingParameters.P2Server));
            BothLogs.TryLog(() => apiLog.API("            P2ServerExt:{0}", executable.TimingParameters.P2ServerExt));
            BothLogs.TryLog(() => apiLog.API("            P3CanFunctional:{0}", executable.TimingParameters.P3CanFunctional));
            BothLogs.TryLog(() => apiLog.API("            P3CanPhysical:{0}", executable.TimingParameters.P3CanPhysical));
            BothLogs.TryLog(() => apiLog.API("            Retries:{0}", executable.TimingParameters.Retries));
            BothLogs.TryLog(() => apiLog.API("            S3Client:{0}", executable.TimingParameters.S3Client));

        }

        public int Priority { get { return executable.Priority; } set { executable.Priority = value; } }

        public override string ToString() {
            if (Adapter != null)
                return string.Format("ArchitectureRequest [{0}]", Adapter);
            else
                return "ArchitectureRequest";
        }

        public IAdapter Adapter
        {
            get { return executable.Adapter; }
            set { executable.Adapter = value; }
        }

        /// <summary>
        /// Holds the request settings and connections, and does the actual detection run when the
        /// Executor invokes ExecuteAsync.
        /// </summary>
        private sealed class Executable : IExecutable<ArchitectureResults, ArchitectureResults>
        {
            private Executor<ArchitectureResults, ArchitectureResults> executor;
            private List<uint> canIds = new List<uint>();
            public bool DetectOnDifferentPinConfiguration { get; set; }
            /// <summary>
            /// Both flags default to true. parellelExecution chooses TaskExecutionMode.Parallel or
            /// Sequential when the task is built.
            /// </summary>
            public bool parellelExecution = true;
            public bool autoBaude = true;
            public Executor<ArchitectureResults, ArchitectureResults> Executor { set { executor = value; } }

            public int Priority { get; set; }

            public Connection? Tea2PlusConnection { get; set; }

            public Connection? Tea2Connection { get; set; }

            public TimingParameters TimingParameters { get; set; }

            public IEnumerable<uint> CanIds 
            {
                get { return canIds; }
                // A null assignment is ignored and the previous list is kept. A non-null sequence
                // is copied with ToList.
                set {
                    if (value == null)
                        return;
                    canIds = value.ToList();
                } 
            }


            /// <summary>
            /// Because Task.Run receives the cancellation token, a token that is already cancelled
            /// keeps the delegate from starting, and then none of the cleanup or logging below
            /// runs. A progress object that is not a ProgressAdapter of the expected type gives a
            /// null progressAdapter.
            /// </summary>
            public Task<ArchitectureResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T id, object? progress)>? progress = null)
            {
                return Task.Run(() => {
                    var progressAdapter = progress as ProgressAdapter<ArchitectureRequestProgressChangeArgs>;
                    // -1 marks that no I/O connect was attempted. The finally block only calls
                    // ClientDisconnect when result is non-negative.
                    short result = -1;
                    Exception? exception = null;
                    ArchitectureResults? results = null;
                    try
                    {
                        var broker = Tea2PlusContext.CommunicationBroker;
                        if (Tea2PlusConnection != null)
                            broker.GetIso14229Internal(Tea2PlusConnection);
                        // Only Uwa adapters with DeviceId 32 or higher whose implementation is
                        // IIoConnectable get the I/O protocol connect.
                        if (Adapter is Uwa uwa && uwa.DeviceId >= 32)
                        {
                            if (uwa.UwaImplementation is IIoConnectable connectable)
                            {
                                int retry = 3;
                                // Seeding result above 127 makes the loop run at least once. It
                                // stops on the first return value of 127 or less, or after three
                                // attempts. For example, returns of 200 and then 5 stop on the
                                // second try.
                                result = 142;
                                while (result > 127 && retry-- > 0)
                                    result = connectable.ConnectOnIoProtocol();
                                // After three failing returns, the last code is reported both as
                                // an Error.ErrorCodes name and as its number.
                                if (result > 127)
                                    throw new Error.ConnectionException(
                                        $"Could not connect to adapter. ClientConnect returned: {(Error.ErrorCodes)result}({result})");
                            }
                        }
                        // The task uses the default DoCAN tester address and priority 0. Its
                        // execution mode comes from parellelExecution.
                        var task = new ArchitectureRequestTask(Adapter!, ConnectionToAddress<TesterAddress>.Instance.DefaultDoCanAddress, 0, TimingParameters,
                                CanIds, Properties, autoBaude, parellelExecution ?
                            TaskExecutionMode.Parallel : TaskExecutionMode.Sequential, DetectOnDifferentPinConfiguration);
                        // The driver runs the task to completion on this thread, reports progress
                        // through progressAdapter, and is disposed afterwards.
                        using (var driver = new TaskDriver<ArchitectureRequestProgressChangeArgs>(task, cancellationToken, progressAdapter))
                            driver.Execute();
                        results = task.GetResult();
                    }
                    catch (Exception ex)
                    {
                        // The exception is kept for LogCompletion and rethrown, so the returned
                        // task faults.
                        exception = ex;
                        throw;
                    }
                    finally
                    {
                        // Cleanup runs on success, failure and cancellation. ClientDisconnect
                        // receives the last connect result, even when the connect retries failed
                        // and threw.
                        Disconnect();
                        if (result >= 0 && Adapter is Uwa uwa1)
                            uwa1.UwaImplementation.ClientDisconnect(result);
                        // Cancellation is checked first, so a cancelled run that also threw is
                        // logged only as canceled.
                        LogCompletion(cancellationToken.IsCancellationRequested,
                                exception, results);

                    }
                    // Can still be null if the task produced no results.
                    return results!;
                }, cancellationToken);
            }

            /// <summary>
            /// Logs exactly one outcome, in priority order: canceled, then exception, then result.
            /// With no cancellation, no exception and a null result, nothing is logged. The outer
            /// catch keeps a logging failure from replacing the exception that is propagating out
            /// of the finally block.
            /// </summary>
            private void LogCompletion(bool isCancelled, Exception? exception, ArchitectureResults? result)
            {
                try
                {
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() => apiLog.API("ArchitectureRequest.Completion: Canceled."));
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(() => apiLog.API("ArchitectureRequest.Completion: Exception: {0}", exception));
                    }
                    else if(result != null)
                    {
                        StringBuilder txt = new StringBuilder();
                        txt.Append("ArchitectureRequest.Completion: Result:");
                        WriteResultToLog(result, txt);
                    }
                }
                catch
                { 
                }

            }


            public ArchitectureRequestProperties Properties { get; set; }

            public IAdapter Adapter { get; set; }

            /// <summary>
            /// Each connection is closed and set to null, so calling this again does nothing.
            /// </summary>
            internal void Disconnect()
            {
                if (Tea2PlusConnection != null)
                {
                    Tea2PlusConnection.Close();
                    Tea2PlusConnection = null;
                }
                if (Tea2Connection != null)
                {
                    Tea2Connection.Close();
                    Tea2Connection = null;
                }
            }
        }

        public Torronix.ApciPlus.Utilities.TimeMonitor Monitor => executor.Monitor;

        /// <summary>
        /// Selects parallel or sequential execution for the detection task built on the next run.
        /// </summary>
        public bool ParallelExecution
        {
            get { return executable.parellelExecution; }
            set { executable.parellelExecution = value; }
        }

        public bool DetectOnDifferentPinConfiguration
        {
            get { return executable.DetectOnDifferentPinConfiguration; }
            set { executable.DetectOnDifferentPinConfiguration = value; }
        }

        public bool AutoBaude
        {
            get { return executable.autoBaude; }
            set { executable.autoBaude = value; }
        }
    }

    /// <summary>
    /// Carries the completed percentage and the architectures found so far. The base user state is
    /// always null.
    /// </summary>
    public class ArchitectureRequestProgressChangeArgs : ProgressChangedEventArgs
    {
        internal ArchitectureRequestProgressChangeArgs(int progressPercentage, ArchitectureResults? architectures) : base(progressPercentage, null)
        {
            Architectures = architectures;
        }

        public ArchitectureResults? Architectures { get; }
    }
}
