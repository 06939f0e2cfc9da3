/*
 * Runs one node control-parameter request at a time. In the Idle state a
 * NodeControlParametersMessage creates a cancellation token source, switches to Busy and awaits
 * the subclass's RequestControlParameters. While Busy, a CancelMessage cancels that source and
 * restores Idle, and any other IMessage is answered with an InvalidStateMessage. Subclasses pass
 * each response to HandleResult, which maps it, records parameter ids not seen before and sends
 * one progress message per new id to the requester. One SingleProgress instance is shared by every
 * request this actor handles.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands.ParameterControl;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ControlParameters;
using ElvaRo.Core.ActorModel.Messages.Node.ControlParameters;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Node.ControlParameters;

internal abstract class NodeParameterControllerActorBase<TNode, TResponse> : ProdComActorBase
  where TNode : INode
  where TResponse : IParameterControlResponse
{
    private readonly ISerializer serializer;

    protected abstract Task RequestControlParameters(
       NodeControlParametersMessage<TNode> message,
       SingleProgress progress,
       CancellationTokenSource cancellationTokenSource);

    protected NodeParameterControllerActorBase(
        IApciPlusService apciPlusService,
        IMapperService mapperService,
        ILogService logService,
        ISerializer serializer
    )
    {
        progress = new SingleProgress();

        ArgumentNullException.ThrowIfNull(apciPlusService);
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(logService);
        ArgumentNullException.ThrowIfNull(serializer);

        ApciPlusService = apciPlusService;
        MapperService = mapperService;
        LogService = logService;
        this.serializer = serializer;

        Become(Idle);
    }

    protected IApciPlusService ApciPlusService { get; private set; }

    protected IMapperService MapperService { get; private set; }

    protected ILogService LogService { get; private set; }

    private void Idle()
        => ReceiveAsync<NodeControlParametersMessage<TNode>>(async message =>
        {
            CancellationTokenSource cancellationTokenSource = new();

            // The behavior is switched before the request is awaited, so the Busy handlers are the
            // ones registered from here on.
            Become(
                () => Busy(
                    cancellationTokenSource));

            await RequestControlParameters(
                message,
                progress,
                cancellationTokenSource);
        });

    private readonly SingleProgress progress;

    private void Busy(CancellationTokenSource cancellationTokenSource)
    {
        // Cancellation only signals the token handed to RequestControlParameters and returns to
        // Idle at once; it does not wait for the running request to observe it.
        Receive<CancelMessage>(message =>
        {
            cancellationTokenSource?.Cancel();

            Become(Idle);
        });

        Receive<IMessage>(message
            => Sender.Tell(
                new InvalidStateMessage(
                    message,
                    nameof(Busy),
                    $"Busy, no other action can be performed now. {message.GetType().Name}")));
    }

    protected void HandleResult(
        IActorRef self,
        NodeControlParametersMessage<TNode> message,
        List<Core.Interfaces.Results.ControlParametersResult> results,
        List<IParameterId> resultParameters,
        TResponse response,
        SingleProgress progress)
    {
        IReadOnlyList<Core.Interfaces.Results.IControlParametersResult>? mappedResult = MapperService
            .Map<IReadOnlyList<Core.Interfaces.Results.IControlParametersResult>>(response);

        // resultParameters holds the ids already reported for this request, so only non-null ids
        // not yet in it produce new results and progress messages.
        List<IParameterId> newParameters = mappedResult
            .Where(r => r.InputOutputId != null && !resultParameters.Contains(r.InputOutputId))
            .Select(r => r.InputOutputId!)
            .ToList();

        resultParameters.AddRange(newParameters);

        Core.Interfaces.Results.IControlParametersResult? failureResult = mappedResult
            .FirstOrDefault();

        ElvaRo.SharedKernel.Exceptions.ExceptionBase? e = failureResult?.Error;

        foreach (IParameterId newParameter in newParameters)
        {
            // For each new id, its first mapped result supplies the error and current value; the
            // recorded Progress is the value before this item's increment.
            Core.Interfaces.Results.IControlParametersResult? mapped = mappedResult
                .FirstOrDefault(r => r.InputOutputId == newParameter);

            Core.Interfaces.Results.ControlParametersResult? controlParameterResult = new()
            {
                InputOutputId = mapped?.InputOutputId,
                Progress = progress.Value,
                Error = mapped?.Error,
                CurrentValue = mapped?.CurrentValue,
            };

            results.Add(controlParameterResult);

            // Each reported parameter advances progress by the share computed in
            // GetProgressIterationCount.
            progress.UpdateProgress(progress.Value + GetProgressIterationCount(message));

            message.ReplyTo.Tell(new NodeControlParametersProgressMessage(progress, controlParameterResult), self);
        }
    }

    /// <summary>
    /// Integer division gives each input an equal whole-number share of 100: with 3 inputs each
    /// step adds 33, so after all three the value is 99, not 100.
    /// </summary>
    private uint GetProgressIterationCount(NodeControlParametersMessage<TNode> message)
        => (uint)(100 / message.ControlParameterInputs.Count);
}
