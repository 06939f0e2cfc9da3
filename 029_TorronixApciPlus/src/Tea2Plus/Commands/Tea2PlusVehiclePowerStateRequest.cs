using System;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.VehiclePowerStateRequest;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    /// <summary>
    ///     A command used to send the VehiclePowerStateRequest request to a Tea2Plus.
    /// </summary>
    /// <example name="VehiclePowerStateRequestSync">
    ///     This example request the VehiclePowerStateRequest from a target.
    /// </example>
    /// <example name="VehiclePowerStateRequestAsync">
    ///     This example request the VehiclePowerStateRequest from a target asynchronously.
    /// </example>
    public class Tea2PlusVehiclePowerStateRequest : IMonitorable, ICommand
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="Tea2PlusVehiclePowerStateRequest"/> class.
        /// </summary>
        public Tea2PlusVehiclePowerStateRequest()
        {
            // The constructor runs inside a logging scope, so Init is logged as part of
            // construction.
            using (log.privateLog.Constructor())
            {
                Init(null);
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="Tea2PlusVehiclePowerStateRequest"/> class that will use a <see cref="IConnection"/>.
        /// </summary>
        /// <param name="connection">
        ///     The <see cref="IConnection"/> that should be used to communicate with the target device or <c>null</c>.
        /// </param>
        public Tea2PlusVehiclePowerStateRequest(IConnection connection)
        {
            using (log.privateLog.Constructor())
            {
                Init(connection);
                // This repeats the assignment already made inside Init, so it has no further
                // effect.
                Connection = connection;
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="Tea2PlusVehiclePowerStateRequest"/> class that will use the parameters of the <paramref name="timingParameters"/>.
        /// </summary>
        /// <param name="timingParameters">
        ///     The timing parameters to use for this invocation.
        /// </param>
        public Tea2PlusVehiclePowerStateRequest(TimingParameters timingParameters)
        {
            using (log.privateLog.Constructor())
            {
                Init(null);
                TimingParameters = timingParameters;
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="Tea2PlusVehiclePowerStateRequest"/> class that will use a connection and parameters of the <paramref name="timingParameters"/>.
        /// </summary>
        /// <param name="timingParameters">
        ///     The timing parameters to use for this invocation.
        /// </param>
        /// <param name="connection">
        ///     The connection that should be used to communicate with the target device or <c>null</c>.
        /// </param>
        public Tea2PlusVehiclePowerStateRequest(TimingParameters timingParameters, Connection connection)
        {
            // The Connection argument is used here as the IConnection passed to Init.
            using (log.privateLog.Constructor())
            {
                Init(connection);
                TimingParameters = timingParameters;
            }
        }

        /// <summary>
        ///     Initialize.
        /// </summary>
        /// <param name="connection">
        ///     A connection to use during communcation.
        /// </param>
        private void Init(IConnection connection)
        {
            // Init must run before any property is accessed, because every property forwards to
            // the executable.
            executable = new Executable();
            // The executor wraps this executable. Note that Executable.Executor is never assigned
            // in the code shown, yet ExecuteAsync reads Executor.Monitor from it.
            executor = new Executor<IVehiclePowerStateResult, VehiclePowerStateResult>(executable);
            Connection = connection;
        }

        /// <summary>
        ///     Gets the human-readable string that indicates the state of this object.
        /// </summary>
        /// <returns>
        ///     The human-readable string that indicates the state of this object.
        /// </returns>
        public override string ToString()
        {
            if (Connection is not null)
            {
                return $"{nameof(Tea2PlusVehiclePowerStateRequest)} [{Connection}]";
            }
            return nameof(Tea2PlusVehiclePowerStateRequest);
        }

        /// <summary>
        ///     Gets or sets the <see cref="IConnection"/> to use, or <c>null</c> if it's about to be determined during runtime.
        /// </summary>
        public IConnection? Connection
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

        /// <summary>
        ///     Gets or sets the <see cref="TimingParameters"/> value or <c>null</c>.
        ///     Modifying this value will affect all subsequent calls to
        ///     ExecuteAsync(), Execute(), ExecuteAsync(IProgress&lt;T&gt;)
        ///     and Execute(IProgress&lt;T&gt;) on this instance.
        /// </summary>
        /// <remarks>
        ///     This value will only be used during running time. The command is often based on
        ///     more than one read operations from the target, hence P3Client (ignored by the
        ///     library if not TP2.0) is calculated in comparison to the slowest of the read operations
        ///     from target that are a part of this command.
        /// </remarks>
        public TimingParameters? TimingParameters
        {
            get
            {
                return executable.TimingParameters;
            }
            set
            {
                executable.TimingParameters = value;
            }
        }

        /// <summary>
        ///     Gets or sets the priority that will be given to this command when sent ahead of others.
        ///     The default value is 0 (lowest priority). If there are more than 1 command awaiting execution
        ///     and their priority is the same, then they'll be served in the order they were created.
        /// </summary>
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

        private void LogInputsToApiLog(string callingMethod)
        {
            // APILog only, no private
            BothLogs.TryLog(() => APILog.API($"{callingMethod}: "));
            BothLogs.TryLog(() => APILog.API("        TimingParameters:"));

            // When timing parameters are absent, the command uses the task constructor that takes
            // no explicit timing.
            if (TimingParameters.HasValue)
            {
                BothLogs.TryLog(() => APILog.API($"            P2Client:{TimingParameters.Value.P2Client}"));
                BothLogs.TryLog(() => APILog.API($"            P2ClientExt:{TimingParameters.Value.P2ClientExt}"));
                BothLogs.TryLog(() => APILog.API($"            P2Server:{TimingParameters.Value.P2Server}"));
                BothLogs.TryLog(() => APILog.API($"            P2ServerExt:{TimingParameters.Value.P2ServerExt}"));
                BothLogs.TryLog(() => APILog.API($"            P3CanFunctional:{TimingParameters.Value.P3CanFunctional}"));
                BothLogs.TryLog(() => APILog.API($"            P3CanPhysical:{TimingParameters.Value.P3CanPhysical}"));
                BothLogs.TryLog(() => APILog.API($"            Retries:{TimingParameters.Value.Retries}"));
                BothLogs.TryLog(() => APILog.API($"            S3Client:{TimingParameters.Value.S3Client}"));
                BothLogs.TryLog(() => APILog.API($"            Nrc78Timeout:{TimingParameters.Value.Nrc78Timeout}"));
            }
            else
            {
                // timingParameters == null
                BothLogs.TryLog(() => APILog.API("            none"));
            }
        }

        /// <summary>
        /// Asynchronously retrieves the VehiclePowerState from the target using this command's settings.
        /// Supported products are:
        /// Tea2PlusClassic,
        /// Tea2PlusScalable.
        /// </summary>
        /// <param name="progress">
        /// The <see cref="IProgress{T}"/> that will receive progress notifications during asynchronous execution or given, or <c>null</c> to omit progress notifications.
        /// </param>
        /// <param name="cancellationToken">
        /// The <see cref="CancellationToken"/> that can be used to cancel the command, or <see cref="CancellationToken.None"/>.
        /// </param>
        /// <returns>
        ///  A <see cref="Task{T}"/> that represents the asynchronous execution.
        ///  The <see cref="IVehiclePowerStateResult"/> is the result of the command after the task has run to completion.
        /// </returns>
        /// <exception cref="ArgumentException">
        ///  If the <paramref name="cancellationToken"/> has already been canceled.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///  If the timing configuration file for the <see cref="IConnection"/> could not be found.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///  If the service configuration is invalid.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///  If the subfunction configuration is invalid.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///  If the did configuration is invalid.
        /// </exception>
        public Task<IVehiclePowerStateResult> ExecuteAsync(IProgress<VehiclePowerStateRequestProgress>? progress, CancellationToken cancellationToken)
        {
            try
            {
                // Validation runs synchronously, so a missing connection throws from the caller's
                // own call and is not returned inside a faulted task.
                ValidateCommand();

                //Map commands progress in order to return the correct result.
                var progressAdapter = new ProgressAdapter<VehiclePowerStateRequestProgress>(progress, ProgressMapper);

                LogInputsToApiLog(nameof(Tea2PlusVehiclePowerStateRequest) + "." + nameof(ExecuteAsync));
                // LogInputsToApiLog and RunAsync only start the work here; exceptions raised later
                // inside the task do not reach the catch below.
                return executor.RunAsync(cancellationToken, progressAdapter);
            }
            catch (Exception ex)
            {
                // APILog only, no private
                BothLogs.TryLog(() => APILog.API(nameof(Tea2PlusVehiclePowerStateRequest) + "." + nameof(ExecuteAsync) + ": Exception:{0}", ex));
                // Every exception is logged to the API log and then rethrown unchanged.
                throw;
            }
        }

        /// <summary>
        /// Asynchronously executes the VehiclePowerState request.
        /// Supported products are:
        /// Tea2PlusClassic,
        /// Tea2PlusScalable.
        /// </summary>
        /// <param name="progress">
        /// The <see cref="IProgress{T}"/> that will receive progress notifications during asynchronous execution or given, or <c>null</c> to omit progress notifications.
        /// </param>
        /// <returns>
        ///  A <see cref="Task{T}"/> that represents the asynchronous execution.
        ///  The <see cref="IVehiclePowerStateResult"/> is the result of the command after the task has run to completion.
        /// </returns>
        /// <exception cref="ArgumentException">
        ///  If the timing configuration file for the <see cref="IConnection"/> could not be found.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///  If the service configuration is invalid.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///  If the subfunction configuration is invalid.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///  If the did configuration is invalid.
        /// </exception>
        public Task<IVehiclePowerStateResult> ExecuteAsync(IProgress<VehiclePowerStateRequestProgress>? progress)
        {
            return ExecuteAsync(progress, default);
        }

        /// <summary>
        /// Asynchronously executes the VehiclePowerState request.
        /// Supported products are:
        /// Tea2PlusClassic,
        /// Tea2PlusScalable.
        /// </summary>
        /// <param name="cancellationToken">
        /// The <see cref="CancellationToken"/> that can be used to cancel the command, or <see cref="CancellationToken.None"/>.
        /// </param>
        /// <returns>
        ///  A <see cref="Task{T}"/> that represents the asynchronous execution.
        ///  The <see cref="IVehiclePowerStateResult"/> is the result of the command after the task has run to completion.
        /// </returns>
        /// <exception cref="ArgumentException">
        ///  If the timing configuration file for the <see cref="IConnection"/> could not be found.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///  If the service configuration is invalid.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///  If the subfunction configuration is invalid.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///  If the did configuration is invalid.
        /// </exception>
        public Task<IVehiclePowerStateResult> ExecuteAsync(CancellationToken cancellationToken)
        {
            return ExecuteAsync(progress: null, cancellationToken);
        }

        /// <summary>
        /// Asynchronously executes the VehiclePowerState request.
        /// Supported products are:
        /// Tea2PlusClassic,
        /// Tea2PlusScalable.
        /// </summary>
        /// <returns>
        ///  A <see cref="Task{T}"/> that represents the asynchronous execution.
        ///  The <see cref="IVehiclePowerStateResult"/> is the result of the command after the task has run to completion.
        /// </returns>
        /// <exception cref="ArgumentException">
        ///  If the timing configuration file for the <see cref="IConnection"/> could not be found.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///  If the service configuration is invalid.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///  If the subfunction configuration is invalid.
        /// </exception>
        /// <exception cref="ArgumentException">
        ///  If the did configuration is invalid.
        /// </exception>
        public Task<IVehiclePowerStateResult> ExecuteAsync()
        {
            return ExecuteAsync(progress: null, default);
        }

        /// <summary>
        /// Maps a tuple of progress details and object to a VehiclePowerStateRequestProgress object.
        /// </summary>
        /// <param name="tuple">
        /// The tuple containing progress details and an object.
        /// </param>
        /// <returns>
        /// The <see cref="VehiclePowerStateRequestProgress"/>.
        /// </returns>
        private static VehiclePowerStateRequestProgress ProgressMapper((Progress?, object?) tuple)
        {
            // The progress parameter is optional, if no progress details was sent.
            // Set to zero in that case.
            var (progressDetails, results) = tuple;
            // A report without progress details counts as 0 percent, while its partial result is
            // still passed along.
            int progressPercentage = progressDetails?.Percentage ?? 0;

            // The "as" cast yields null when no result, or a result of another type, is attached.
            return new VehiclePowerStateRequestProgress(results as VehiclePowerStateResult, progressPercentage);
        }

        /// <summary>
        /// Gets the time monitor object.
        /// </summary>
        /// <remarks>
        /// If TimeMonitor.Enabled is set to true, performance timing will be available for
        /// analysis. See TimeMonitor.TimingReport For a full example, see the class documentation.
        /// </remarks>
        public TimeMonitor Monitor
        {
            get
            {
                return executor.Monitor;
            }
        }

        /// <summary>
        /// Validate that the command is in an allowed state.
        /// </summary>
        private void ValidateCommand()
        {
            if (executable.Connection is null)
            {
                // A connection is required; the executable does not look one up at runtime.
                throw log.Fatal(new InvalidOperationException(message: "Connection must not be null."));
            }
        }

        #region Data

        private static readonly BothLogs APILog = new(new DoubleLog("API"));
        private static readonly BothLogs log = new(new DoubleLog(typeof(Tea2PlusVehiclePowerStateRequest)));
        private Executable executable;
        private Executor<IVehiclePowerStateResult, VehiclePowerStateResult> executor;
        #endregion Data

        private sealed class Executable : IExecutable<IVehiclePowerStateResult, VehiclePowerStateResult>
        {
            public Task<IVehiclePowerStateResult> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object?)>? progress = null)
            {
                // Task.Run is given the token, so a token that is already canceled cancels the
                // task before the body starts.
                return Task.Run<IVehiclePowerStateResult>(() =>
                {
                    IVehiclePowerStateResult? result = null;
                    Exception? exception = null;

                    try
                    {
                        IDiagnosticServices iso14229 = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection);

                        VehiclePowerStateTask task;

                        if (TimingParameters.HasValue)
                        {
                            // The tester address is derived from the connection, and the priority
                            // is taken from this command's settings.
                            task = new VehiclePowerStateTask(iso14229, ConnectionToAddress<TesterAddress>.Instance.Get(Connection), TimingParameters.Value, Priority)
                            {
                                TimeMonitor = Executor.Monitor
                            };
                        }
                        else
                        {
                            task = new VehiclePowerStateTask(iso14229, ConnectionToAddress<TesterAddress>.Instance.Get(Connection), Priority)
                            {
                                TimeMonitor = Executor.Monitor
                            };
                        }

                        // The progress is cast to the adapter type; a progress of any other type
                        // becomes null and no progress is reported.
                        using (TaskDriver<VehiclePowerStateRequestProgress> driver = new TaskDriver<VehiclePowerStateRequestProgress>(task, cancellationToken, progress as ProgressAdapter<VehiclePowerStateRequestProgress>))
                        {
                            driver.Execute();
                            result = task.GetResult();
                        }
                    }
                    catch (Exception e)
                    {
                        exception = e;
                        // Recording the exception before rethrowing lets the finally block log it
                        // as an error.
                        throw;
                    }
                    finally
                    {
                        // Cancellation takes precedence over errors and results when logging, even
                        // if the task has already completed.
                        LogCompletion(cancellationToken.IsCancellationRequested, exception, result);
                    }

                    return result;
                }, cancellationToken);
            }

            private void LogCompletion(bool isCancelled, Exception? exception, IVehiclePowerStateResult result)
            {
                // Log result on success, log failed on error.
                // APILog only, no private
                try
                {
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() => APILog.API($"{nameof(Tea2PlusVehiclePowerStateRequest)}.Completion: Cancelled"));
                    }
                    else if (exception is not null)
                    {
                        BothLogs.TryLog(() => APILog.API(nameof(Tea2PlusVehiclePowerStateRequest) + ".Completion: Error: {0}", exception.Message));
                    }
                    else if (result is not null)
                    {
                        BothLogs.TryLog(() => APILog.API(nameof(Tea2PlusVehiclePowerStateRequest) + ".Completion: {0}", result));
                    }
                }
                catch
                {
                    // Don't do anything
                }

            }

            /// <summary>
            /// The null-forgiving initializer assumes this property is set before ExecuteAsync
            /// runs.
            /// </summary>
            public Executor<IVehiclePowerStateResult, VehiclePowerStateResult> Executor { get; set; } = null!;

            /// <summary>
            /// Gets or sets the priority that will be given to this command when sent ahead of others.
            /// </summary>
            public int Priority { get; set; }

            /// <summary>
            /// Gets or sets the connection.
            /// </summary>
            public IConnection? Connection { get; set; }

            /// <summary>
            /// Gets or sets the TimingParameters.
            /// </summary>
            public TimingParameters? TimingParameters { get; set; }
        }

    }
}
