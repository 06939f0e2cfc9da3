/*
 * An Akka actor applies a batch of SOVD control-parameter inputs and reports progress while it
 * works. On each request it sends an initial progress message to the requester. It rejects the
 * batch if any (ParameterId, NodeId) pair repeats. It then processes the inputs one node at a time
 * within each node, with different nodes running concurrently. For each input it looks up the
 * operation's running executions and acts by control action: reset deletes them and runs the
 * operation synchronously, adjustment or freeze applies a capability to the first one, and
 * return-to-node deletes them all. A progress message follows each input, and the completion goes
 * to the requester and also to the parent when they differ.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.ControlParameters;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using Sovd.Types.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ControlParameters;

/// <summary>
/// Actor responsible for controlling SOVD parameters
/// </summary>
/// <param name="sovdService">SOVD service for diagnostic operations</param>
/// <param name="logService">Logging service</param>
/// <param name="mapperService">Service for error mapping and handling</param>
internal sealed class SovdBusParameterControllerActor(
    ISovdService sovdService,
    ILogService logService,
    IMapperService mapperService) : ProdComActorBase()
{
    private readonly ISovdService sovdService = sovdService;
    private readonly ILogService logService = logService;
    private readonly IMapperService mapperService = mapperService;
    /// <summary>
    /// Progress is scaled to 0..100: with 3 inputs, finishing the second gives 2 * 100 / 3 = 66.
    /// </summary>
    private const int TotalProgressOfEndpointConsumption = 100;

    /// <summary>
    /// Initializes the actor and sets up initial behavior
    /// </summary>
    protected override void PreStart()
    {
        // Idle is the only behavior this actor registers, so all requests go through its single
        // handler.
        Become(Idle);
    }

    /// <summary>
    /// Message processing behavior for the actor
    /// </summary>
    private void Idle()
    {
        ReceiveAsync<SovdBusControlParametersMessage>(async message =>
        {
            ArgumentNullException.ThrowIfNull(message);
            // One progress object is shared by every input of the request and is updated as each
            // one finishes.
            var singleProgress = new SingleProgress();
            var parent = Context.Parent;
            var self = Context.Self;
            var replyTo = message.ReplyTo;
            try
            {
                //Replying with maximum indeterminate progress to indicate that the operation has started and the progress is unknown at this point.
                replyTo.Tell(new BusControlParametersProgressMessage(singleProgress));
                var controlParameterResults = await this.ControlParametersAsync(message, singleProgress).ConfigureAwait(false);
                singleProgress.MarkAsCompleted();
                var completedMessage = new BusControlParametersCompletedMessage(singleProgress, controlParameterResults);
                replyTo.Tell(completedMessage, self);
                // Skipping this when the requester is the parent keeps the parent from getting the
                // same completion twice.
                if (!replyTo.Equals(parent))
                {
                    parent.Tell(completedMessage, self);
                }
            }
            catch (Exception ex)
            {
                this.logService.Error("Failed to execute operation.\n" + ex.CreateReport());
                // Failures from any stage land here, including the duplicate check and any wrapped
                // per-input error, so no completion message is sent.
                HandleError(singleProgress, ex, this.mapperService, replyTo, self, parent);
            }
        });
    }

    private async Task<List<ControlParametersResult>> ControlParametersAsync(SovdBusControlParametersMessage message, SingleProgress singleProgress)
    {
        // A null message or a null input list both throw before any SOVD call is made.
        ArgumentNullException.ThrowIfNull(message?.ControlParameterInputs);
        // Duplicates are checked before any work starts, so a duplicate rejects the whole batch
        // with nothing applied.
        CheckForDuplicates(message);

        var results = new List<ControlParametersResult>();
        var totalOperations = message.ControlParameterInputs.Count;
        var completedOperations = 0;

        // Group controlParameterInputs by NodeId for sequential processing per node
        await Task.WhenAll(message.ControlParameterInputs.GroupBy(input => input.NodeId?.ToString() ?? string.Empty).Select(async nodeGroup =>
        {
            // Inputs of one node run strictly in order, while separate node groups run
            // concurrently. Inputs whose NodeId is null share the empty-string group.
            foreach (var controlParameterInput in nodeGroup)
            {
                var result = await this.ControlParameterAsync(message, controlParameterInput, singleProgress);
                // Concurrent node groups add to the same list, so the list is locked. Results end
                // up in completion order, not input order.
                lock (results)
                {
                    results.Add(result);
                }
                // The counter is shared across groups, so it is incremented atomically.
                // Multiplying before dividing keeps precision: with 4 inputs the values are 25,
                // 50, 75 and finally exactly 100.
                var progressValue = (uint)((Interlocked.Increment(ref completedOperations) * TotalProgressOfEndpointConsumption) / totalOperations);
                singleProgress.UpdateProgress(progressValue);
                message.ReplyTo.Tell(new BusControlParametersProgressMessage(singleProgress, result));
            }
        })).ConfigureAwait(false);

        return results;
    }

    private static void CheckForDuplicates(SovdBusControlParametersMessage message)
    {
        // The key is the pair, so the same parameter on different nodes is allowed.
        var duplicates = message.ControlParameterInputs
           .GroupBy(input => (input.ParameterId, input.NodeId))
           .Where(g => g.Count() > 1)
           .ToList();
        if (duplicates.Count > 0)
        {
            // Only the first offending pair is named in the exception.
            var firstDuplicate = duplicates.First().Key;
            throw new ControlParametersException($"Duplicate control parameter input found for ParameterId: {firstDuplicate.ParameterId}, NodeId: {firstDuplicate.NodeId}");
        }
    }

    private async Task<ControlParametersResult> ControlParameterAsync(SovdBusControlParametersMessage message, IControlParameterInput controlParameterInput, SingleProgress singleProgress)
    {
        ArgumentNullException.ThrowIfNull(message);
        ArgumentNullException.ThrowIfNull(singleProgress);
        ArgumentNullException.ThrowIfNull(controlParameterInput.NodeId);
        ArgumentNullException.ThrowIfNull(controlParameterInput.ParameterId);
        // The ids are passed to the SOVD service as strings; the parameter id is used as the
        // operation id.
        var componentId = controlParameterInput.NodeId.ToString() ?? throw new ArgumentException("NodeId cannot be null", nameof(message));
        var operationId = controlParameterInput.ParameterId.ToString() ?? throw new ArgumentException("RoutineCode cannot be null", nameof(message));
        try
        {
            // Running executions are fetched once per input and passed to whichever action runs.
            var runningExecutionIds = await this.sovdService.GetOperationExecutionsAsync(message.Connection, componentId, operationId).ConfigureAwait(false);

            // Any other action value makes no SOVD call but still yields a result.
            switch (controlParameterInput.ControlAction)
            {
                case ControlAction.ResetToDefault:
                    await ExecuteSyncOperationAsync(message, controlParameterInput, runningExecutionIds);
                    break;
                case ControlAction.ShortTermAdjustment:
                case ControlAction.FreezeCurrentState:
                    await ExecuteCapabilityAsync(message, controlParameterInput, runningExecutionIds);
                    break;
                case ControlAction.ReturnControlToNode:
                    await DeleteExecutionAsync(message, controlParameterInput, runningExecutionIds);
                    break;
            }

            // CurrentValue echoes the requested value rather than a value read back. Progress is
            // the shared value at this moment, before this input's own increment.
            return new ControlParametersResult { CurrentValue = controlParameterInput.Value, InputOutputId = controlParameterInput.ParameterId, Progress = singleProgress.Value };
        }
        catch (Exception ex)
        {
            this.logService.Error($"Failed to execute operation.\n" + ex.CreateReport());
            // The rethrow faults this input's node group, which makes Task.WhenAll in
            // ControlParametersAsync fail and the handler report an error.
            throw new ControlParametersException("Failed to execute operation", ex);
        }
    }

    private async Task<ControlParametersResult> ExecuteSyncOperationAsync(SovdBusControlParametersMessage message, IControlParameterInput controlParameterInput, IReadOnlyList<string> runningExecutionIds)
    {
        var componentId = controlParameterInput.NodeId.ToString();
        var operationId = controlParameterInput.ParameterId.ToString();
        var connection = message.Connection;

        // Running executions are cleared first so the synchronous run starts without a prior
        // execution still active.
        await DeleteExecutionAsync(message, controlParameterInput, runningExecutionIds).ConfigureAwait(false);

        return await this.sovdService.ExecuteSyncOperationAsync<ControlParametersResult>(connection, componentId!, operationId!, controlParameterInput.Value).ConfigureAwait(false);
    }

    private async Task ExecuteCapabilityAsync(SovdBusControlParametersMessage message, IControlParameterInput controlParameterInput, IReadOnlyList<string>? runningExecutionIds)
    {
        var componentId = controlParameterInput.NodeId.ToString();
        var operationId = controlParameterInput.ParameterId.ToString();
        // Adjustment and freeze act on an existing execution, so an empty list fails here and is
        // wrapped by ControlParameterAsync.
        if (runningExecutionIds is null || runningExecutionIds.Count == 0)
        {
            throw new ArgumentNullException(nameof(runningExecutionIds));
        }
        // Only the first running execution receives the capability, even when several are running.
        await this.sovdService.ExecuteCapabilityOnOperationExecutionAsync(message.Connection, componentId!, operationId!, runningExecutionIds[0], controlParameterInput.Value, controlParameterInput.ControlAction).ConfigureAwait(false);
    }

    private async Task DeleteExecutionAsync(SovdBusControlParametersMessage message, IControlParameterInput controlParameterInput, IReadOnlyList<string>? runningExecutionIds)
    {
        var componentId = controlParameterInput.NodeId.ToString();
        var operationId = controlParameterInput.ParameterId.ToString();

        // All deletions start concurrently, and each failure is wrapped with its execution id. An
        // empty list means nothing is deleted.
        var tasks = runningExecutionIds.Select(async executionId =>
        {
            try
            {
                logService.Info($"Attempting to delete execution ID: {executionId} for component: {controlParameterInput.NodeId}, operation: {controlParameterInput.ParameterId}");
                await sovdService.DeleteOperationExecutionAsync(message.Connection, componentId, operationId, executionId).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw new ControlParametersException($"Failed to delete execution ID: {executionId} for component: {controlParameterInput.NodeId}, operation: {controlParameterInput.ParameterId}", ex);
            }
        }).ToList();
        try
        {
            await Task.WhenAll(tasks).ConfigureAwait(false);
        }
        catch
        {
            // Instead of the AggregateException from WhenAll, the first faulted task's wrapped
            // exception is rethrown, and later failures are dropped.
            throw tasks.First(t => t.IsFaulted).Exception!.InnerException!;
        }
    }
}
