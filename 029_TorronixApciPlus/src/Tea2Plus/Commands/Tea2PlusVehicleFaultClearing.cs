/*
 * Clears diagnostic trouble codes on a vehicle through one connection. ExecuteAsync requires a
 * connection, wraps the caller's progress in an adapter that maps raw progress to a percentage,
 * and starts the Executor. On the thread pool, the Executable reserves the connection's session
 * coordinator, with the command object as owner. It then runs a VehicleFaultClearingTask through a
 * TaskDriver, logs completion and unreserves in a finally block. The filter, reset-skip flag,
 * sleep time and priority are stored on the Executable, so values set before ExecuteAsync are the
 * ones the task receives.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    /// <summary>
    /// Fault clearing command for Tea2Plus (ISO 14229)
    /// </summary>
    public class Tea2PlusVehicleFaultClearing : ICommand
    {
        private static readonly BothLogs Log = new BothLogs(new DoubleLog(typeof(Tea2PlusVehicleFaultClearing)));

        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));

        private Executable executable;

        private Executor<IFaultClearingResults, Object> executor;
       
        /// <summary>
        /// Leaves Connection null, so it must be set before ExecuteAsync or validation throws
        /// InvalidOperationException.
        /// </summary>
        public Tea2PlusVehicleFaultClearing()
        {
            using (Log.privateLog.Constructor())
            {
                Init(null);
            }
        }

        public Tea2PlusVehicleFaultClearing(IConnection connection)
        {
            using (Log.privateLog.Constructor())
            {
                Init(connection);
            }
        }

        /// <summary>
        /// The Executable gets this command as its reservation owner; it must exist before the
        /// Executor and before the Connection setter writes into it.
        /// </summary>
        void Init(IConnection connection)
        {
            executable = new Executable(this);
            executor = new Executor<IFaultClearingResults, Object>(executable);
            Connection = connection;
        }

        /// <summary>
        /// Validation runs synchronously, so a missing connection throws from this call. The
        /// adapter is passed as the progress argument and is later cast back to ProgressAdapter for
        /// the task driver.
        /// </summary>
        public Task<IFaultClearingResults> ExecuteAsync(IProgress<VehicleFaultClearingProgress> progress, CancellationToken cancellationToken)
        {
            try
            {
                ValidateCommand();
                var progressAdapter = new ProgressAdapter<VehicleFaultClearingProgress>(progress, ProgressMapper);
                BothLogs.TryLog(() => APILog.API("Tea2PlusVehicleFaultClearing.ExecuteAsync: Filter: {0}", executable.filter));

                return executor.RunAsync(cancellationToken, progressAdapter);
            }
            catch (Exception exception)
            {
                BothLogs.TryLog(() => APILog.API("Tea2PlusVehicleFaultClearing.ExecuteAsync: Exception:{0}", exception));
                throw;
            }
        }

        public Task<IFaultClearingResults> ExecuteAsync(IProgress<VehicleFaultClearingProgress> progress)
        {
            return ExecuteAsync(progress, default);
        }

        /// <summary>
        /// Passes null progress, so only the cancellation token reaches the main overload.
        /// </summary>
        public Task<IFaultClearingResults> ExecuteAsync(CancellationToken cancellationToken = default)
        {
            return ExecuteAsync(null, cancellationToken);
        }

        /// <summary>
        /// The parameters part of the tuple is ignored. A null Progress maps to 0, and a Progress
        /// whose Percentage is 40 maps to a VehicleFaultClearingProgress of 40.
        /// </summary>
        private static VehicleFaultClearingProgress ProgressMapper(ValueTuple<Progress, Object> tuple)
        {
            var (progress, parameters) = tuple;
            return new VehicleFaultClearingProgress(progress?.Percentage ?? 0);
        }

        /// <summary>
        /// Only the connection is checked here; the filter already defaults to all DTCs.
        /// </summary>
        private void ValidateCommand()
        {
            if (executable.connection == null)
            {
                throw Log.Fatal(new InvalidOperationException("Connection must not be null."));
            }
        }

        public Boolean SkipResetAndSecondClear
        {
            get { return executable.skipResetAndSecondClear; }
            set { executable.skipResetAndSecondClear = value; }
        }

        /// <summary>
        /// Defaults to 10000 ms, which is 10 seconds, and is passed to the task unchanged.
        /// </summary>
        public UInt32 SleepTimeAfterResetMs
        {
            get { return executable.sleepTimeAfterResetMs; }
            set { executable.sleepTimeAfterResetMs = value; }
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
            get { return executable.connection; }
            set { executable.connection = value; }
        }

        /// <summary>
        /// Filter for clearing faults
        /// </summary>
        public DtcFilter Filter
        {
            get { return executable.filter; }
            set { executable.filter = value; }
        }

        /// <summary>
        /// Holds the clearing settings and does the work on the thread pool; executor is used only
        /// for its Monitor.
        /// </summary>
        private sealed class Executable : IExecutable<IFaultClearingResults, Object>
        {
            /// <summary>
            /// The same object is passed to Reserve and Unreserve, so the release matches the
            /// reservation taken at the start of the run.
            /// </summary>
            private readonly Object request;

            internal IConnection connection;

            private Executor<IFaultClearingResults, Object> executor;

            internal Boolean skipResetAndSecondClear;

            /// <summary>
            /// Must stay non-null: the run reads filter.Dtc, which throws NullReferenceException on
            /// a null filter, inside the try block.
            /// </summary>
            internal DtcFilter filter = new DtcFilter(DtcFilter.AllDtcs);

            internal UInt32 sleepTimeAfterResetMs = 10000;

            public Executable(Object request)
            {
                this.request = request;
            }

            public Executor<IFaultClearingResults, Object> Executor
            {
                set { executor = value; }
            }

            private void UnreserveConnection()
            {
                Tea2PlusContext.SessionManager.SessionCoordinators[connection].Unreserve(request);
            }

            private void ReserveConnection()
            {
                Tea2PlusContext.SessionManager.SessionCoordinators[connection].Reserve(request);
            }

            public Task<IFaultClearingResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<ValueTuple<T, Object>> progress = null)
            {
                return Task.Run(() =>
                {
                    // Reserving before the try means that if Reserve throws, the finally block
                    // never runs, so Unreserve is not called for a reservation that was never
                    // taken.
                    ReserveConnection();
                    IFaultClearingResults result = null;
                    Exception exception = null;
                    try
                    {
                        // This local shadows the field: this.connection is the IConnection, while
                        // the local is the tester address resolved from it.
                        var connection = ConnectionToAddress<TesterAddress>.Instance.Get(this.connection);
                        var task = new VehicleFaultClearingTask(Tea2PlusContext.CommunicationBroker.GetIso14229Internal(this.connection),
                                                                connection,
                                                                this.filter.Dtc,
                                                                skipResetAndSecondClear,
                                                                sleepTimeAfterResetMs,
                                                                this.Priority)
                        {
                            TimeMonitor = executor.Monitor,
                        };
                        // The as cast yields null for any progress object that is not a
                        // ProgressAdapter of this progress type.
                        using (var driver = new TaskDriver<VehicleFaultClearingProgress>(task, cancellationToken, progress as ProgressAdapter<VehicleFaultClearingProgress>))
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
                        // Completion is logged before the reservation is released, and both run on
                        // success, error and cancellation.
                        LogCompletion(cancellationToken.IsCancellationRequested, exception, result);
                        UnreserveConnection();
                    }
                }, cancellationToken);
            }

            /// <summary>
            /// Checks cancellation first, then error, then result; the result's Count is reported
            /// as the number of nodes cleared, and a null result without an error writes nothing.
            /// </summary>
            private void LogCompletion(bool isCancelled, Exception exception, IFaultClearingResults results)
            {
                try
                {
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() => APILog.API("Tea2PlusVehicleFaultClearing.Completion: Cancelled"));
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(() => APILog.API("Tea2PlusVehicleFaultClearing.Completion: Error: {0}", exception.Message));
                    }
                    else if (results != null)
                    {
                        BothLogs.TryLog(() => APILog.API("Tea2PlusVehicleFaultClearing.Completion: Result: {0} nodes cleared", results.Count));
                    }
                }
                catch
                {
                    // ignore due to log messages are not that important but still we have to invoke method to write logs
                }
            }

            public Int32 Priority { get; set; }
        }
    }
}
