/*
 * Runs a SOVD operation on a component for each SovdBusExecuteRoutineMessage. The operation's
 * metadata decides between one synchronous call and a start-then-poll path that reports progress
 * and honours the message's cancellation token. Progress messages go to the requester, and the
 * completed message goes to the requester and also to the parent when they differ. The
 * current-execution fields are filled while an operation runs so the error path can ask the
 * service to stop it, and they are cleared after every message. Results are enriched through a
 * data source when connection and product information are both supplied.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using Sovd.Types.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ExecuteRoutine
{
    /// <summary>
    /// Actor responsible for executing a SOVD operation on a component.
    /// Supports both synchronous and asynchronous operations with polling.
    /// </summary>
    internal sealed class SovdBusRoutineExecutorActor : ProdComActorBase
    {
        private readonly ISovdService sovdService;
        private readonly ILogService logService;
        private readonly IMapperService mapperService;
        private readonly IDataSourceFactory dataSourceFactory;
        /// <summary>
        /// Progress value recorded once a call has finished, whether by the sync result or by the
        /// final poll.
        /// </summary>
        private const int TotalProgressOfEndpointConsumption = 100;
        /// <summary>
        /// Wait between status requests while the service still returns no status.
        /// </summary>
        private const int PollingDelayMilliseconds = 1000;

        /// <summary>
        /// Filled during one execution and read by the catch in Idle to stop a running operation.
        /// The execution id is set only on the asynchronous path, so a failing synchronous call
        /// never triggers a stop.
        /// </summary>
        private string? currentExecutionId;
        private ISovdConnection? currentConnection;
        private string? currentComponentId;
        private string? currentOperationId;
        /// <summary>
        /// Set once a stop has been sent for a cancellation. It marks the progress as cancelled
        /// rather than completed, and it keeps the error path from sending a second stop.
        /// </summary>
        private bool stopRequested;

        public SovdBusRoutineExecutorActor(ISovdService sovdService, ILogService logService, IMapperService mapperService, IDataSourceFactory dataSourceFactory)
        {
            this.sovdService = sovdService;
            this.logService = logService;
            this.mapperService = mapperService;
            this.dataSourceFactory = dataSourceFactory;
        }

        /// <summary>
        /// Registers the Idle handler before the first message is processed.
        /// </summary>
        protected override void PreStart()
        {
            Become(Idle);
        }

        private void Idle()
        {
            // ReceiveAsync holds further messages until this task finishes, so the shared fields
            // describe one message at a time.
            ReceiveAsync<SovdBusExecuteRoutineMessage>(async message =>
            {
                ArgumentNullException.ThrowIfNull(message);

                var singleProgress = new SingleProgress();
                // Parent, self and reply target are captured before the first await, so later
                // steps use these references instead of reading Context in ConfigureAwait(false)
                // continuations.
                IActorRef parent = Context.Parent;
                IActorRef self = Context.Self;
                IActorRef destination = message.ReplyTo;

                try
                {
                    // An initial progress message with fresh progress tells the requester the
                    // routine has started.
                    destination.Tell(new BusExecuteRoutineProgressMessage(singleProgress));
                    IExecuteRoutineResult result = await ExecuteOperationAsync(message, singleProgress).ConfigureAwait(false);

                    // Cancellation is not treated as an error. The result from the final poll is
                    // still sent, but the progress is marked cancelled.
                    if (stopRequested)
                    {
                        singleProgress.MarkAsCancelled();
                        logService.Info("Operation was cancelled and stopped successfully.");
                    }
                    else
                    {
                        singleProgress.MarkAsCompleted();
                    }

                    var responseMessage = new BusExecuteRoutineProgressMessage(singleProgress, result);
                    destination.Tell(responseMessage);

                    var completedMessage = new BusExecuteRoutineCompletedMessage(singleProgress);
                    // The completed message is sent with this actor as sender. The parent is
                    // skipped when it is also the requester, so it is not told twice.
                    destination.Tell(completedMessage, self);
                    if (!destination.Equals(parent))
                    {
                        parent.Tell(completedMessage, self);
                    }
                }
                catch (Exception ex)
                {
                    logService.Error($"Failed to execute operation.\n{ex.CreateReport()}");

                    // If we have an active execution and haven't requested stop yet, request stop before error
                    if (!string.IsNullOrWhiteSpace(currentExecutionId) 
                        && currentConnection != null 
                        && !string.IsNullOrWhiteSpace(currentComponentId)
                        && !string.IsNullOrWhiteSpace(currentOperationId)
                        && !stopRequested)
                    {
                        // All four fields are set only after an asynchronous execution has
                        // started. A failed stop is just logged, so the original exception still
                        // reaches HandleError.
                        logService.Info($"Exception occurred - triggering stop for execution ID: {currentExecutionId}");
                        try
                        {
                            await sovdService.StopOperationExecutionAsync(
                                currentConnection,
                                currentComponentId,
                                currentOperationId,
                                currentExecutionId).ConfigureAwait(false);
                        }
                        catch (Exception stopEx)
                        {
                            logService.Warn($"Failed to stop execution during exception handling: {stopEx.Message}");
                        }
                    }

                    // Marks and reports the failure to the requester and the parent using the
                    // shared base-class handling.
                    HandleError(singleProgress, ex, mapperService, destination, self, parent);
                }
                finally
                {
                    // Runs after success and after failure, so the next message starts with no
                    // execution or stop state left over.
                    currentExecutionId = null;
                    currentConnection = null;
                    currentComponentId = null;
                    currentOperationId = null;
                    stopRequested = false;
                }
            });
        }

        private async Task<IExecuteRoutineResult> ExecuteOperationAsync(
            SovdBusExecuteRoutineMessage message,
            SingleProgress singleProgress)
        {
            ArgumentNullException.ThrowIfNull(message);
            ArgumentNullException.ThrowIfNull(singleProgress);
            ArgumentNullException.ThrowIfNull(message.NodeId);
            ArgumentNullException.ThrowIfNull(message.SovdConnection);

            // The component id is the string form of NodeId, and a missing RoutineCode is rejected
            // before any service call.
            var componentId = message.NodeId.ToString() ?? throw new ArgumentException("NodeId cannot be null", nameof(message));
            var operationId = message.RoutineCode ?? throw new ArgumentException("RoutineCode cannot be null", nameof(message));
            ISovdConnection connection = message.SovdConnection;

            // Store for exception handling
            this.currentConnection = connection;
            // These are stored before the first service call, while the execution id stays null
            // until an asynchronous start returns one.
            this.currentComponentId = componentId;
            this.currentOperationId = operationId;

            try
            {
                // The operation's metadata flag alone picks the synchronous or polling path.
                var operationInfo = await sovdService.GetOperationMetadataAsync(connection, componentId, operationId).ConfigureAwait(false);
                var isAsync = operationInfo.IsAsynchronous;

                logService.Debug($"Operation {operationId} is {(isAsync ? "asynchronous" : "synchronous")}");

                IExecuteRoutineResult result;

                if (isAsync)
                {
                    // Starting an asynchronous operation yields the execution id used for polling
                    // and for stopping.
                    var executionId = await sovdService.StartAsyncOperationAsync(
                        connection,
                        componentId,
                        operationId,
                        message.Value).ConfigureAwait(false);

                    result = await HandleAsyncExecutionAsync(
                        executionId,
                        message,
                        componentId,
                        operationId,
                        singleProgress).ConfigureAwait(false);
                }
                else
                {
                    var syncResult = await sovdService.ExecuteSyncOperationAsync<ExecuteRoutineResult>(
                        connection,
                        componentId,
                        operationId,
                        message.Value).ConfigureAwait(false);
                    // The synchronous path has no intermediate progress and jumps straight to the
                    // total.
                    result = HandleSyncExecution(syncResult, singleProgress);
                }

                // Enrich result with the data source of the connected product
                if (message.ConnectionInformation != null && message.ProductInformation != null)
                {
                    // Enrichment runs only when both pieces of information are present; otherwise
                    // the raw result is returned.
                    IDataSource dataSource = dataSourceFactory.CreateDataSource(
                        message.ConnectionInformation,
                        message.ProductInformation);
                    return EnrichRoutineResult(result, operationId, dataSource);
                }

                return result;
            }
            catch (ExecuteRoutineException)
            {
                // Routine exceptions pass through unchanged so they are not wrapped twice. Any
                // other failure is logged and wrapped below.
                throw;
            }
            catch (Exception ex)
            {
                logService.Error($"Failed to execute operation.\n{ex.CreateReport()}");
                throw new ExecuteRoutineException("Failed to execute operation", ex);
            }
        }

        private IExecuteRoutineResult HandleSyncExecution(
            ExecuteRoutineResult result,
            SingleProgress singleProgress)
        {
            // For example, a sync call sets progress to 100, and Idle then reports it as
            // completed.
            singleProgress.UpdateProgress(TotalProgressOfEndpointConsumption);
            return result;
        }

        private async Task<IExecuteRoutineResult> HandleAsyncExecutionAsync(
            string executionId,
            SovdBusExecuteRoutineMessage message,
            string componentId,
            string operationId,
            SingleProgress singleProgress)
        {
            // From this point an exception in Idle will try to stop this execution.
            currentExecutionId = executionId;
            logService.Debug($"Async execution started with ID: {executionId}");

            return await PollExecutionStatusAsync(
                message,
                executionId,
                componentId,
                operationId,
                singleProgress).ConfigureAwait(false);
        }

        private async Task<IExecuteRoutineResult> PollExecutionStatusAsync(
            SovdBusExecuteRoutineMessage message,
            string executionId,
            string componentId,
            string operationId,
            SingleProgress singleProgress)
        {
            ArgumentNullException.ThrowIfNull(message);
            ArgumentNullException.ThrowIfNull(executionId);
            ArgumentNullException.ThrowIfNull(componentId);
            ArgumentNullException.ThrowIfNull(operationId);
            ArgumentNullException.ThrowIfNull(singleProgress);
            ArgumentNullException.ThrowIfNull(message.SovdConnection);

            ISovdConnection connection = message.SovdConnection;

            // The loop ends only by returning a non-null status or by throwing.
            while (true)
            {
                // Check if cancellation was requested
                if (message.CancellationToken.IsCancellationRequested && !stopRequested)
                {
                    // The token is checked on every pass, and the stop is sent only once. Polling
                    // then continues so the service's final status for the stopped execution is
                    // still returned.
                    logService.Info($"Cancellation requested for execution ID: {executionId}");
                    stopRequested = true;
                    await sovdService.StopOperationExecutionAsync(
                        connection,
                        componentId,
                        operationId,
                        executionId).ConfigureAwait(false);
                    logService.Debug($"Stop request sent, continuing to poll for execution status...");
                    // Don't throw OperationCanceledException here - let execution complete gracefully
                    // The execution will transition to 'cancelled' status or return with 'cancelled' result
                }

                try
                {
                    // Any failure here is logged and rethrown as an ExecuteRoutineException.
                    var status = await sovdService.GetOperationExecutionStatusAsync(
                        connection,
                        componentId,
                        operationId,
                        executionId).ConfigureAwait(false);

                    // For example, a status with progress 40 updates the progress and sends one
                    // progress message before the status is returned.
                    if (status?.Progress != null)
                    {
                        // status.Progress is uint from the SOVD API (0-100)
                        singleProgress.UpdateProgress(status.Progress);
                        // Send progress message to the requester
                        message.ReplyTo.Tell(new BusExecuteRoutineProgressMessage(singleProgress));
                    }

                    // A null status means no result yet. The delay ignores the message's token,
                    // and cancellation is picked up at the top of the next pass.
                    if (status == null)
                    {
                        await Task.Delay(PollingDelayMilliseconds, CancellationToken.None).ConfigureAwait(false);
                        continue;
                    }

                    // Any non-null status ends polling, whatever progress it carries, and progress
                    // is forced to the total.
                    singleProgress.UpdateProgress(TotalProgressOfEndpointConsumption);
                    return status;
                }
                catch (ExecuteRoutineException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    logService.Error($"Failed to poll execution status.\n{ex.CreateReport()}");
                    throw new ExecuteRoutineException("Failed to poll execution status", ex);
                }
            }
        }

        /// <summary>
        /// Maps the result value to a value record, lets the data source enrich it for the routine
        /// code, and maps it back.
        /// </summary>
        private IExecuteRoutineResult EnrichRoutineResult(
            IExecuteRoutineResult result,
            string routineCode,
            IDataSource dataSource)
        {
            // A missing result or value is returned as it is, without mapping.
            if (result?.Value == null)
            {
                return result!;
            }

            // Map IValue to IValueRecord for adapter enrichment
            var inputValueRecord = mapperService.Map<IValueRecord>(result.Value);

            // Apply enrichment with the loaded DataSource
            var enrichedValueRecord = dataSource.EnrichRoutineOutputValue(inputValueRecord, routineCode);

            // When the data source produces nothing, the unenriched result is kept.
            if (enrichedValueRecord == null)
            {
                return result;
            }

            // Map IValueRecord back to IValue
            var enrichedValue = mapperService.Map<IValue>(enrichedValueRecord);

            // A new result carries the enriched value and copies progress, response code and error
            // from the original.
            return new ExecuteRoutineResult
            {
                Value = enrichedValue,
                Progress = result.Progress,
                ResponseCode = result.ResponseCode,
                Error = result.Error
            };
        }
    }
}
