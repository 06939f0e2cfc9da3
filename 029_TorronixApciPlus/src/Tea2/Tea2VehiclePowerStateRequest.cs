/*
 * Reads the vehicle power state as a cancellable, prioritised command: the communication status of
 * an APCI connection, plus the reason when DSR is off. The public class keeps the connection and
 * priority in an inner Executable, wraps that in an Executor and starts runs through RunAsync.
 * Executable.ExecuteAsync performs the read on a thread-pool task, reports progress 1 before and
 * 100 after, and logs how the run ended. ProgressAdapter and ProgressMapper turn those reports
 * into VehiclePowerStateRequestProgress values for the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.VehiclePowerStateRequest;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2
{
    public class Tea2VehiclePowerStateRequest : ICommand
    {
        private static readonly BothLogs Log = new BothLogs(new DoubleLog(typeof(Tea2VehiclePowerStateRequest)));
        static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));

        /// <summary>
        /// Holds the request state; Connection and Priority read and write it directly, so changes
        /// made after construction apply to the next run.
        /// </summary>
        private readonly Tea2VehiclePowerStateRequest.Executable executable;
        private readonly Executor<IVehiclePowerStateResult, VehiclePowerStateResult> executor;

        public Tea2VehiclePowerStateRequest() : this(null)
        {
        }

        public Tea2VehiclePowerStateRequest(IConnection? connection)
        {
            // The executable must exist before Connection is assigned below, because the
            // Connection setter writes into it.
            executable = new Tea2VehiclePowerStateRequest.Executable(this);
            executor = new Executor<IVehiclePowerStateResult, VehiclePowerStateResult>(executable);
            // A null connection is stored as given; nothing in the constructor validates it.
            Connection = connection;
        }

        public int Priority
        {
            get => executable.Priority;
            set => executable.Priority = value;
        }

        public IConnection? Connection
        {
            get => executable.connection;
            set => executable.connection = value;
        }

        public Task<IVehiclePowerStateResult> ExecuteAsync(IProgress<VehiclePowerStateRequestProgress>? progress,
            CancellationToken cancellationToken)
        {
            // Exceptions thrown synchronously while building the adapter or starting the run are
            // logged with their message and rethrown unchanged.
            try
            {
                var progressAdapter = new ProgressAdapter<VehiclePowerStateRequestProgress>(progress, ProgressMapper);
                BothLogs.TryLog(() =>
                {
                    APILog.API($"{nameof(Tea2VehiclePowerStateRequest)}." +
                        $"{nameof(ExecuteAsync)}");
                });
                return executor.RunAsync(cancellationToken, progressAdapter);
            }
            catch (Exception ex)
            {
                BothLogs.TryLog(() =>
                {
                    APILog.API($"{nameof(Tea2VehiclePowerStateRequest)}." +
                                $"{nameof(ExecuteAsync)} " +
                                $"{nameof(Exception)}: " + "{0}"
                        , ex.Message);
                });
                throw;
            }
        }

        public Task<IVehiclePowerStateResult> ExecuteAsync(IProgress<VehiclePowerStateRequestProgress>? progress)
        {
            return ExecuteAsync(progress, CancellationToken.None);
        }

        public Task<IVehiclePowerStateResult> ExecuteAsync(CancellationToken cancellationToken)
        {
            return ExecuteAsync(null, cancellationToken);
        }

        public Task<IVehiclePowerStateResult> ExecuteAsync()
        {
            return ExecuteAsync(null, CancellationToken.None);
        }

        /// <summary>
        /// Maps an internal (Progress, object) report to the public type. The object counts as a
        /// result only if it is a VehiclePowerStateResult, and a missing Progress counts as 0
        /// percent. Executable passes null as the object in both of its reports, so mapped progress
        /// carries a percentage but no result.
        /// </summary>
        private static VehiclePowerStateRequestProgress ProgressMapper((Progress, object?) tuple)
        {
            return new VehiclePowerStateRequestProgress(tuple.Item2 as VehiclePowerStateResult, tuple.Item1?.Percentage ?? 0);
        }

        private sealed class Executable : IExecutable<IVehiclePowerStateResult, VehiclePowerStateResult>
        {
            private readonly Tea2VehiclePowerStateRequest parent;

            public Executable(Tea2VehiclePowerStateRequest parent)
            {
                this.parent = parent;
                Priority = 0;
            }

            public IConnection? connection { get; set; }

            /// <summary>
            /// Asks the broker's APCI service for the communication status of the connection. The
            /// reason for no DSR is fetched only when that status is DSR_OFF; otherwise the result
            /// carries null for it. A connection without an APCI service raises ConnectionException
            /// instead.
            /// </summary>
            private VehiclePowerStateResult ReadState()
            {
                IApciService? apciService = Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection);
                if (apciService != null)
                {
                    ReasonForNoDsr? reasonForNoDsr = null;
                    ComStatus comStatus = apciService.GetCommunicationStatus(connection, 1);
                    if (comStatus.currentDsrStatus == ComStatus.CurrentDSRStatus.DSR_OFF)
                    {
                        reasonForNoDsr = apciService.GetReasonForNoDsr();
                    }

                    return new VehiclePowerStateResult(comStatus, reasonForNoDsr);
                }

                throw new ConnectionException("Wrong type of connection used");
            }

            /// <summary>
            /// Task.Run receives the token, so a token already cancelled before start cancels the
            /// task without running the body, and then no completion line is logged.
            /// </summary>
            public Task<IVehiclePowerStateResult> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object?)>? progress = null)
            {
                return Task.Run<IVehiclePowerStateResult>(() =>
                    {
                        Exception? exception = null;
                        VehiclePowerStateResult? vehiclePowerStateResult = null;
                        try
                        {
                            cancellationToken.ThrowIfCancellationRequested();

                            // Reports are sent only when the supplied progress is the
                            // ProgressAdapter built by the public ExecuteAsync; any other
                            // IProgress receives nothing.
                            var progressAdapter = progress as ProgressAdapter<VehiclePowerStateRequestProgress>;
                            progressAdapter?.Report((new Progress(1), null));
                            // Cancellation is checked before and after the read but not during it.
                            // A cancel that arrives mid-read takes effect once the service call
                            // returns, and the read result is discarded.
                            vehiclePowerStateResult = ReadState();

                            cancellationToken.ThrowIfCancellationRequested();
                            progressAdapter?.Report((new Progress(100), null));
                            return vehiclePowerStateResult;
                        }
                        catch (Exception e)
                        {
                            // The exception is kept only for the completion log and then rethrown.
                            // The task therefore faults, or ends cancelled when it is the token's
                            // OperationCanceledException.
                            exception = e;
                            throw;
                        }
                        finally
                        {
                            // Runs for success, failure and cancellation alike, passing the token
                            // state as it is at that moment.
                            LogCompletion(cancellationToken.IsCancellationRequested, exception,
                                          vehiclePowerStateResult);
                        }
                    }
                    , cancellationToken);
            }

            /// <summary>
            /// Writes one completion line and checks cancellation first, then an exception, then a
            /// result. A cancelled run is therefore logged as cancelled even though its
            /// OperationCanceledException is passed in as well. Logging errors are swallowed so
            /// they cannot replace the task's own outcome.
            /// </summary>
            public void LogCompletion(bool isCancelled, Exception? exception, VehiclePowerStateResult? vehiclePowerStateResult)
            {
                try
                {
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() =>
                        {
                            APILog.API($"{nameof(Tea2VehiclePowerStateRequest)}." +
                                       "Completion: Cancelled");
                        });
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(() =>
                        {
                            APILog.API($"{nameof(Tea2VehiclePowerStateRequest)}." +
                                        "Completion: Error: " + "{0}",
                                exception.Message);
                        });
                    }
                    else if (vehiclePowerStateResult != null)
                    {
                        BothLogs.TryLog(() =>
                        {
                            APILog.API($"{nameof(Tea2VehiclePowerStateRequest)}." +
                                        "Completion: Result: " + "{0}",
                                vehiclePowerStateResult.PowerState);
                        });
                    }
                }
                catch
                {
                    // Ignore if logging fails.
                }
            }

            public Executor<IVehiclePowerStateResult, VehiclePowerStateResult> Executor { get; set; }

            /// <summary>
            /// Starts at 0 and is read and written through the outer Priority property.
            /// </summary>
            public int Priority { get; set; }
        }
    }
}
