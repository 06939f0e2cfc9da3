/*
 * Streams a node's parameter list to a requester as a series of progress messages, driven by an
 * observable that a derived class builds. A list request moves the actor from Idle to Busy and
 * subscribes to that observable. Each emission is logged, mapped to results, stripped of
 * parameters already collected, and reported to the requester one new parameter at a time. On
 * completion, ids named in the request's id filters that never arrived are reported as missing,
 * the shared progress is marked complete, and a completion message goes to the requester and, if
 * it is a different actor, to the parent.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using IParameter = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameter;
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;
using ParameterProperty = ElvaRo.Core.ValueObjects.ParameterAggregate.ParameterProperty;
using System.Diagnostics.CodeAnalysis;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands.Parameter;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Node.ListParameters;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;

namespace ElvaRo.Core.ActorModel.Actors.Node.ListParameters;

internal abstract class NodeParameterListerActorBase<TNodeId, TResponse> : ProdComActorBase
    where TNodeId : INodeId
    where TResponse : IParameterResponse
{
    protected NodeParameterListerActorBase([DisallowNull] IApciPlusService apciPlusService,
        [DisallowNull] IMapperService mapperService, [DisallowNull] ILogService logService)
    {
        // The null checks run before any assignment, so a bad argument fails construction and no
        // property is left half set.
        ArgumentNullException.ThrowIfNull(apciPlusService);
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(logService);
        ApciPlusService = apciPlusService;
        MapperService = mapperService;
        LogService = logService;
    }

    /// <summary>
    /// The actor starts in Idle, so the first message it can act on is a list request.
    /// </summary>
    protected override void PreStart() => Become(Idle);

    protected IApciPlusService ApciPlusService { get; private set; }
    protected IMapperService MapperService { get; private set; }
    protected ILogService LogService { get; private set; }

    protected abstract TResponse CloneResponse(TResponse input, uint progress);

    protected abstract Task<IObservable<TResponse>> CreateNodeObservable(IListParameterInput input,
        IConnection connection,
        IConnectionInformation connectionInformation,
        IProductInformation productInformation,
        string partnerId,
        INode node,
        ParameterProperty parameterProperty,
        CancellationTokenSource cancellationTokenSource
    );

    /// <summary>
    /// This is called on every batch before the batch is compared with earlier parameters, so any
    /// change it makes to ids also affects which parameters count as new.
    /// </summary>
    protected abstract void FixNodeIdInParameters(IReadOnlyList<IParameter> parameters,
        INode node);

    private readonly SingleProgress progress = new();

    private void Idle()
    {
        // ReceiveAsync holds the mailbox only until RequestParameters returns, which happens after
        // Subscribe and not when the stream ends.
        ReceiveAsync<NodeListParametersMessage>(RequestParameters);
    }

    private void Busy(CancellationTokenSource cancellationTokenSource)
    {
        // This cancels the token source given to the derived observable; stopping the stream is
        // left to that observable.
        Receive<CancelMessage>(message => { cancellationTokenSource?.Cancel(); });

        // Registered after the CancelMessage handler, so if CancelMessage is also an IMessage, it
        // is still matched above. Any other message, including a second list request, gets an
        // InvalidStateMessage.
        Receive<IMessage>(message =>
        {
            Sender.Tell(new InvalidStateMessage(message, nameof(Busy),
                "Busy, no other action can be performed now. " +
                message.GetType().Name));
        });
    }

    private async Task RequestParameters(NodeListParametersMessage message)
    {
        // Self, Parent and ReplyTo are captured here because the subscription callbacks can run
        // outside the actor's message handling, where Context must not be used.
        var self = Context.Self;
        var parent = Context.Parent;
        var replyTo = message.ReplyTo;
        IDisposable parameterRequestDisposable = null;

        try
        {
            var cancellationTokenSource = new CancellationTokenSource();
            var observable = await CreateNodeObservable(
                message.ListParameterInput,
                message.Connection,
                message.ConnectionInformation,
                message.ProductInformation,
                message.PartnerId,
                message.Node,
                message.ParameterProperty.Value,
                cancellationTokenSource);

            // Busy is entered only after the observable is created; if creation throws, the catch
            // below reports the error and the actor stays Idle.
            Become(() => Busy(cancellationTokenSource));

            var resultParameters = new List<IParameter>();

            // An initial progress message goes out before any emission arrives.
            replyTo.Tell(new NodeListParametersProgressMessage(progress), self);

            // Each distinct filtered id maps to false until a parameter with that id is seen. For
            // example, filters for A, A and B give {A: false, B: false}.
            var parameterIds = message.ListParameterInput.ParameterFilters
                .OfType<IParameterIdFilter>()
                .GroupBy(pif => pif.ParameterId)
                .Select(g => KeyValuePair.Create(g.Key, false))
                .ToDictionary();

            // The disposable is assigned only after Subscribe returns, so callbacks that run
            // during Subscribe itself see null and skip their Dispose call.
            parameterRequestDisposable = observable.Subscribe(onNext =>
            {
                try
                {
                    LogService.Info($"Progress: {onNext.Progress}");

                    if (onNext.ParameterResults?.Errors != null)
                    {
                        foreach (var parameterError in onNext.ParameterResults.Errors.Where(e => e != null))
                        {
                            LogService.Warn(parameterError.CreateReport() ?? "");
                        }
                    }

                    progress.UpdateProgress(onNext.Progress);

                    var results = MapperService.Map<IReadOnlyList<IListParametersResult>>(onNext);

                    var currentParameters = results
                        .Where(r => r.Parameter != null)
                        .Select(r => r.Parameter)
                        .ToList();

                    FixNodeIdInParameters(currentParameters, message.Node);

                    // Contains uses the parameters' equality. If emission 1 yields P1 and P2 and
                    // emission 2 yields P2 and P3, only P3 is sent the second time.
                    var newParameters = currentParameters
                        .Where(cp => !resultParameters.Contains(cp))
                        .ToList();

                    resultParameters.AddRange(newParameters);

                    // Only the first mapped result's error is attached, and it goes on every
                    // message from this emission.
                    var error = results.FirstOrDefault()?.Error;

                    if (newParameters.Count > 0)
                    {
                        foreach (var newParameter in newParameters)
                        {
                            // Marks a filtered id as found, so it is not reported as missing at
                            // completion.
                            if (parameterIds.ContainsKey(newParameter.Id))
                            {
                                parameterIds[newParameter.Id] = true;
                            }

                            var result = new ListParametersResult()
                            {
                                Parameter = newParameter,
                                Progress = progress.Value,
                                Error = error
                            };

                            replyTo.Tell(new NodeListParametersProgressMessage(progress, result,
                                onNext.ParameterResults), self);
                        }
                    }
                    else
                    {
                        // An emission with no new parameters still sends a progress-only result,
                        // so the requester sees progress move.
                        var result = new ListParametersResult()
                        {
                            Progress = progress.Value,
                            Error = error
                        };

                        replyTo.Tell(new NodeListParametersProgressMessage(progress, result), self);
                    }
                }
                catch (Exception e)
                {
                    // A failure while handling one emission is sent as a result, and the
                    // subscription keeps receiving later emissions.
                    LogService.Error($"Errored: {e.CreateReport()}");
                    var result = MapperService.Map<ListParametersResult>(e);
                    replyTo.Tell(new NodeListParametersProgressMessage(progress, result), self);
                }
            }, onError =>
            {
                LogService.Error($"Errored: {onError.CreateReport()}");
                // A stream error ends the request through HandleError instead of producing a
                // completion message.
                HandleError(progress, onError, MapperService, replyTo, self, parent);
                parameterRequestDisposable?.Dispose();
            }, () =>
            {
                // With {A: true, B: false}, only B is reported, as a MissingParameterException
                // result.
                var missingParameters = parameterIds
                    .Where(pi => pi.Value == false)
                    .Select(mpi => mpi.Key)
                    .ToList().ToEmptyIfNull();

                foreach (var mpi in missingParameters)
                {
                    var result = CreateMissingParameterResult(message, mpi);
                    replyTo.Tell(new NodeListParametersProgressMessage(progress, result), self);
                }

                LogService.Info("Completed.");

                progress.MarkAsCompleted();
                var completedMessage = new NodeListParametersCompletedMessage(progress);
                replyTo.Tell(completedMessage, self);

                // The parent is told too, but not twice when it is itself the requester.
                if (!parent.Equals(replyTo))
                {
                    parent.Tell(completedMessage, self);
                }

                parameterRequestDisposable?.Dispose();
            });
        }
        catch (Exception e)
        {
            // This catches failures from creating the observable and from Subscribe itself, not
            // failures raised later in the callbacks.
            LogService.Error($"Errored: {e.CreateReport()}");
            HandleError(progress, e, MapperService, replyTo, self, parent);
            parameterRequestDisposable?.Dispose();
        }
    }

    private IListParametersResult CreateMissingParameterResult(NodeListParametersMessage message,
        IParameterId mpi)
    {
        // The missing id gets a Parameter with one value entry that carries this node's id and the
        // exception, so the requester can tell which node lacked it.
        var exception = new MissingParameterException(mpi);

        return new ListParametersResult()
        {
            Progress = progress.Value,
            Parameter = new Parameter()
            {
                Id = mpi,
                ParameterValues =
                [
                    new ListParameterOutput()
                    {
                        NodeId = message.Node.Id,
                        ProdComException = exception
                    }
                ]
            }
        };
    }
}
