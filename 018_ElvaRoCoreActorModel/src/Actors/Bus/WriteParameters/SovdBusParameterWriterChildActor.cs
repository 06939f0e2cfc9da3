/*
 * Performs one write-parameters request through the Sovd service and reports to the parent actor.
 * Inputs without a node ID are merged into a single vehicle-wide write. Inputs with a node ID are
 * written one parameter at a time per node. Both paths run concurrently and advance one shared
 * progress object, and each result or failure goes to the parent as a progress message. A
 * completed message follows once both paths finish. From the first request onward the actor stays
 * Busy and answers other messages with an InvalidStateMessage.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters.Child;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.Exceptions;
using Sovd.Types.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.WriteParameters;

internal class SovdBusParameterWriterChildActor : ProdComActorBase
{
    private readonly ISovdService sovdService;
    private readonly ILogService logService;
    /// <summary>
    /// One instance is shared by the broadcast and node paths, so its value accumulates across
    /// both.
    /// </summary>
    private readonly SingleProgress progress;

    public SovdBusParameterWriterChildActor(ISovdService sovdService, ILogService logService)
    {
        this.sovdService = sovdService;
        this.logService = logService;
        progress = new SingleProgress();
    }

    protected override void PreStart()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        ReceiveAsync<SovdBusChildWriteParametersMessage>(HandleWriteParametersAsync);
    }

    private void Busy()
    {
        // This handler is registered before the IMessage handler, so a CancelMessage is dropped
        // without a reply instead of being answered as invalid.
        Receive<CancelMessage>(_ => { });
        Receive<IMessage>((message) =>
        {
            Sender.Tell(new InvalidStateMessage(message, "Busy",
                $"Busy, no other action can be performed now. {message.GetType().Name}"), Context.Self);
        });
    }
    
    private async Task HandleWriteParametersAsync(SovdBusChildWriteParametersMessage message)
    {
        // Switching to Busy before the first await makes messages that arrive during the writes
        // get rejected.
        Become(() => Busy());

        // Parent and Self are read once here and passed into the helpers, which send from their
        // own async code.
        var parent = Context.Parent;
        var self = Context.Self;

        // A null NodeId marks a broadcast input, written once for the whole vehicle rather than
        // for one component.
        var broadcastInputs = message.WriteParameterInputs.Where(i => i.NodeId == null).ToList();
        var nodeInputs = message.WriteParameterInputs.Where(i => i.NodeId != null).ToList();

        // The parent gets a progress message before any write is attempted.
        parent.Tell(new BusChildWriteParametersProgressMessage(progress), self);

        var broadcastTask = broadcastInputs.Count > 0
            ? HandleBroadcastWritesAsync(message, broadcastInputs, parent, self)
            : Task.CompletedTask;
        var nodeTask = nodeInputs.Count > 0
            ? HandleNodeWritesAsync(message, nodeInputs, parent, self)
            : Task.CompletedTask;

        // Write failures are caught inside the helpers and reported as results, so this await
        // normally completes and is followed by the completed message.
        await Task.WhenAll(broadcastTask, nodeTask);

        progress.MarkAsCompleted();
        var completed = new BusChildWriteParametersCompletedMessage(progress);
        parent.Tell(completed, self);
    }

    private async Task HandleBroadcastWritesAsync(
        SovdBusChildWriteParametersMessage message,
        IReadOnlyList<IWriteParameterInput> broadcastInputs,
        IActorRef parent,
        IActorRef self)
    {
        // Keys are Doid codes compared case-insensitively, and a later input overwrites an earlier
        // value. For example, "ab"=1 then "AB"=2 leaves one entry, key "ab", with value 2.
        var allValues = new Dictionary<string, IValue>(StringComparer.OrdinalIgnoreCase);
        foreach (var input in broadcastInputs)
        {
            foreach (var (paramId, value) in input.ParameterFilters)
            {
                var doidCode = (paramId as IDoid)?.Code;
                // A parameter whose ID is not an IDoid, or whose code is blank, is logged and left
                // out of the batch.
                if (string.IsNullOrWhiteSpace(doidCode))
                {
                    logService.Warn(
                        $"Skipping broadcast parameter with non-Doid ID type: {paramId?.GetType().Name}");
                    continue;
                }

                allValues[doidCode] = value;
            }
        }

        // If every broadcast parameter was skipped, the service is not called and no progress
        // message is sent.
        if (allValues.Count == 0)
        {
            return;
        }

        try
        {
            logService.Debug($"Writing {allValues.Count} vehicle parameters");
            var results = await sovdService.WriteVehicleParameters(message.Connection, allValues);
            foreach (var result in results)
            {
                // Each result adds an integer share of 100. For example, 3 results add 33 each,
                // for 99 in total. Math.Max prevents division by zero, though the loop does not
                // run when results is empty.
                progress.UpdateProgress(progress.Value + (uint)(100 / Math.Max(1, results.Count)));
                parent.Tell(new BusChildWriteParametersProgressMessage(progress, result), self);
            }
        }
        catch (Exception e)
        {
            logService.Error($"Failed to write vehicle parameters: {e.CreateReport()}");
            // A batch failure produces one result with no ParameterId, because the whole write
            // failed. Exceptions that are not ExceptionBase are wrapped in ProdComException.
            var failed = new WriteParametersResult
            {
                Error = e as ExceptionBase ?? new ProdComException(e)
            };
            parent.Tell(new BusChildWriteParametersProgressMessage(progress, failed), self);
        }
    }

    private async Task HandleNodeWritesAsync(
        SovdBusChildWriteParametersMessage message,
        IReadOnlyList<IWriteParameterInput> nodeInputs,
        IActorRef parent,
        IActorRef self)
    {
        // All node inputs run concurrently. Within each input, the parameters are written in
        // sequence.
        await Task.WhenAll(nodeInputs.Select(input => WriteNodeInputAsync(message, input, parent, self)));
    }

    private async Task WriteNodeInputAsync(
        SovdBusChildWriteParametersMessage message,
        IWriteParameterInput input,
        IActorRef parent,
        IActorRef self)
    {
        var componentId = input.NodeId?.ToString();
        // An input whose NodeId renders as a blank string is logged and skipped entirely.
        if (string.IsNullOrWhiteSpace(componentId))
        {
            logService.Warn("Node write input has null/empty node ID, skipping");
            return;
        }

        foreach (var (parameterId, value) in input.ParameterFilters)
        {
            var dataId = (parameterId as IDoid)?.Code;
            if (string.IsNullOrWhiteSpace(dataId))
            {
                logService.Warn(
                    $"Skipping parameter with non-Doid ID type: {parameterId?.GetType().Name}");
                continue;
            }

            logService.Debug($"Writing node parameter: componentId={componentId}, dataId={dataId}");
            try
            {
                var result = await sovdService.WriteNodeParameters(message.Connection, componentId, dataId, value);
                // Each successful node write adds 1 to progress, unlike the broadcast path's share
                // of 100.
                progress.UpdateProgress(progress.Value + 1);
                parent.Tell(new BusChildWriteParametersProgressMessage(progress, result), self);
            }
            catch (Exception e)
            {
                logService.Error(
                    $"Failed to write parameter {dataId} on node {componentId}: {e.CreateReport()}");
                // A failure is reported for this parameter only, and the loop continues with the
                // input's remaining parameters.
                var failed = new WriteParametersResult
                {
                    ParameterId = parameterId,
                    Error = e as ExceptionBase ?? new ProdComException(e)
                };
                parent.Tell(new BusChildWriteParametersProgressMessage(progress, failed), self);
            }
        }
    }
}
