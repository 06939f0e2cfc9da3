/*
 * An Akka actor base class that answers a BusListParametersMessage by building Rx streams of
 * parameter responses through the subclass hooks, then relaying each result to the requester as
 * progress messages. Inputs that name a node missing from the message's NodeActors get an
 * immediate NodeNotFoundInCacheException reply. The other inputs are split into broadcast inputs
 * (no NodeId), whose streams run one after another, and node inputs, whose streams run
 * concurrently after the broadcast part. While a request runs, the actor is Busy: a CancelMessage
 * cancels the CancellationTokenSource handed to the subclass, and any other IMessage is refused.
 * Progress from several sources is combined as an integer average and stamped onto each response
 * by CloneResponse, and completion is reported to the requester and the parent.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using IParameter = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameter;
using ParameterProperty = ElvaRo.Core.ValueObjects.ParameterAggregate.ParameterProperty;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Akka.Actor;
using Akka.Util.Internal;
using ElvaRo.ApciPlusWrapper.Commands.Parameter;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListParameters.Broadcast;

/// <summary>
/// Handles parameter listing requests for the broadcast self-node, both broadcast (NodeId == null) and single-node.
/// </summary>
/// <typeparam name="TResponse">The response type of the apci+ library.</typeparam>
internal abstract class BusParameterListerChildActorBase<TNodeId, TResponse> : ProdComActorBase where TNodeId : INodeId where TResponse : IParameterResponse
{
    /// <summary>
    /// Every progress, completed and error message for the request carries this same instance; it
    /// is updated from each response's Progress and marked completed at the end.
    /// </summary>
    private readonly SingleProgress progress = new();// We don't want to share the progress with other actors
    private readonly ILogService logService;

    protected BusParameterListerChildActorBase(IApciPlusService apciPlusService, IMapperService mapperService, ILogService logService)
    {
        // Any null dependency makes construction throw ArgumentNullException before anything is
        // assigned.
        ArgumentNullException.ThrowIfNull(apciPlusService, nameof(apciPlusService));
        ArgumentNullException.ThrowIfNull(mapperService, nameof(mapperService));
        ArgumentNullException.ThrowIfNull(logService, nameof(logService));

        ApciPlusService = apciPlusService;
        MapperService = mapperService;
        this.logService = logService;
    }

    protected override void PreStart()
    {
        // A new actor starts in Idle, where BusListParametersMessage is the only message handled.
        Become(() => Idle());
    }

    private void Idle()
    {
        ReceiveAsync<BusListParametersMessage>(RequestParameters);
    }

    private void Busy(CancellationTokenSource cancellationTokenSource)
    {
        // This is the same token source passed to the subclass factories, so cancelling here
        // reaches the requests they built; a null source makes this a no-op.
        Receive<CancelMessage>(message => { cancellationTokenSource?.Cancel(); });
        // CancelMessage is matched first; every other IMessage, including a second
        // BusListParametersMessage, gets an InvalidStateMessage back to its sender instead of
        // being processed.
        Receive<IMessage>(message => Sender.Tell(new InvalidStateMessage(message, "Busy",
            "Busy, no other action can be performed now. " + message.GetType().Name)));
    }

    protected IApciPlusService ApciPlusService { get; private set; }
    protected IMapperService MapperService { get; private set; }

    /// <summary>
    /// Called by MergeObservables and ConcatObservables for every item they emit, with the combined
    /// progress; the returned copy is what subscribers see.
    /// </summary>
    protected abstract TResponse CloneResponse(TResponse input, uint progress);

    /// <summary>
    /// Receives only inputs with a null NodeId, plus the nodes left after the MainSoftware filter;
    /// the returned streams are run one after another by ConcatObservables.
    /// </summary>
    protected abstract Task<IReadOnlyList<IObservable<TResponse>>> CreateBroadcastObservables(IReadOnlyList<IListParameterInput> inputs, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId, IReadOnlyList<INode> nodes, ParameterProperty parameterProperty, CancellationTokenSource cancellationTokenSource);

    /// <summary>
    /// Receives only inputs whose NodeId matches a NodeActors key; the returned streams are
    /// subscribed together by MergeObservables.
    /// </summary>
    protected abstract Task<IReadOnlyList<IObservable<TResponse>>> CreateNodeObservables(IReadOnlyList<IListParameterInput> inputs, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId, IReadOnlyList<INode> nodes, ParameterProperty parameterProperty, CancellationTokenSource cancellationTokenSource);

    /// <summary>
    /// Called on each batch of mapped parameters with every NodeActors key (unfiltered) and the
    /// node from GetSingleNodeFromInput, which may be null.
    /// </summary>
    protected abstract void FixNodeIdInParameters(IReadOnlyList<IParameter> parameters, IReadOnlyList<INode> nodes, INode requestedNode);

    /// <summary>
    /// Returns a node only when all inputs share one non-null NodeId that matches a listed node.
    /// E.g. NodeIds {A, A} give node A; {A, B} or {A, null} give null because two distinct values
    /// exist; {null} or no inputs give null.
    /// </summary>
    private INode? GetSingleNodeFromInput(IReadOnlyList<IListParameterInput>? listParameterInputs, List<INode>? nodes)
    {
        try
        {
            if (listParameterInputs.IsNullOrEmpty()) return null;
            var singleNodeFromRequestEnumerable = listParameterInputs!
                .Select(r => r.NodeId)
                .Distinct();

            if (singleNodeFromRequestEnumerable.Count() > 1) return null;

            var singleNodeFromRequest = singleNodeFromRequestEnumerable.FirstOrDefault();
            if (singleNodeFromRequest == null) return null;

            // A null list, or no node with that Id, gives null.
            return nodes?.Find(n => n.Id.Equals(singleNodeFromRequest));
        }
        catch (Exception e)
        {
            // Any exception is logged as a warning and treated as "no single node", so the request
            // goes on.
            logService.Warn("Error while trying to get single node from request: " + Environment.NewLine + e.CreateReport());
            return null;
        }
    }

    private async Task RequestParameters(BusListParametersMessage message)
    {
        // Reply target, Self and Parent are read into locals because the Rx callbacks below run
        // later, outside this handler, and use only these captured values.
        var replyTo = message.ReplyTo;
        var self = Self;
        var parent = Parent;
        IDisposable? parameterRequestDisposable = null;

        var cancellationTokenSource = new CancellationTokenSource();
        try
        {
            // Picks inputs whose NodeId matches no NodeActors key; inputs without a NodeId are
            // never picked, and a null NodeActors picks none.
            var listParameterInputs = message.ListParameterInputs
                ?.Where(lpi =>
                    lpi.NodeId != null && message.NodeActors != null && !message.NodeActors
                        .Any(n => n.Key.Id.Equals(lpi.NodeId))).ToList();

            // The rest: inputs with no NodeId plus those whose node is known. Except also drops
            // duplicate inputs by equality.
            var inputWithoutNodeIdList = message.ListParameterInputs?.Except(listParameterInputs.ToEmptyIfNull());

            // The streams are built before switching to Busy; null means neither broadcast nor
            // node streams were produced.
            var requests = await CreateParameterRequestObservable(message, inputWithoutNodeIdList, cancellationTokenSource);

            Become(() => Busy(cancellationTokenSource));

            // Each unknown-node input is answered at once with one progress message per
            // IParameterIdFilter, carrying only the parameter id and the not-in-cache error;
            // filters of other types get no reply.
            foreach (var inputWithNodesNotInCache in listParameterInputs.ToEmptyIfNull())
                inputWithNodesNotInCache?.ParameterFilters?
                    .OfType<IParameterIdFilter>()
                    .ForEach(filter =>
                    {
                        var parameter = new Parameter { Id = filter.ParameterId };
                        var notInCacheError = new NodeNotFoundInCacheException(inputWithNodesNotInCache.NodeId);
                        var response = new ListParametersResult
                        {
                            Progress = progress.Value,
                            Error = notInCacheError,
                            Parameter = parameter
                        };
                        replyTo.Tell(
                            new BusListParametersProgressMessage(progress, response, null),
                            self);
                    });

            // Nothing to stream: the request completes at once, and both requester and parent are
            // told without any subscription.
            if (requests == null)
            {
                progress.MarkAsCompleted();
                var reply = new BusListParametersCompletedMessage(progress);
                replyTo.Tell(reply, self);
                parent.Tell(reply, self);
                return;
            }

            // The node list here is every NodeActors key, not the MainSoftware-filtered list used
            // to build the requests.
            var singleNode = GetSingleNodeFromInput(message.ListParameterInputs, [..message.NodeActors!.Keys]);
            // Parameters already relayed in this request, so a parameter repeated in a later
            // response is not reported again.
            var resultParameters = new List<IParameter>();
            // A first progress message without a result tells the requester the streams are
            // starting.
            replyTo.Tell(new BusListParametersProgressMessage(progress), self);

            // The disposable is assigned only after Subscribe returns, so if the stream ends
            // during Subscribe the variable is still null and the disposal in the callbacks is
            // skipped.
            parameterRequestDisposable = requests.Subscribe(
                // ReSharper disable once AccessToModifiedClosure
                onNext: onNext =>
                {
                    // ReSharper disable once AccessToDisposedClosure
                    try
                    {
                        logService.Info($"Progress: {onNext.Progress}");
                        // Errors carried inside a response are only logged; they do not end the
                        // stream.
                        if (onNext.ParameterResults?.Errors != null)
                            foreach (var parameterException in onNext.ParameterResults.Errors)
                                logService.Error(parameterException.CreateReport() ?? "");

                        progress.UpdateProgress(onNext.Progress);
                        var results = MapperService.Map<IReadOnlyList<IListParametersResult>>(onNext);
                        var onNextParameters = results
                            .Where(r => r.Parameter != null)
                            .Select(r => r.Parameter)
                            .ToList();
                        FixNodeIdInParameters(onNextParameters!, [..message.NodeActors.Keys], singleNode);

                        // Checked by equality against parameters from earlier batches.
                        var distinctParameters = onNextParameters.Where(cp => !resultParameters.Contains(cp))
                            .ToList();

                        resultParameters.AddRange(distinctParameters);

                        // Only the first mapped result's error is used, and it is attached to
                        // every message from this batch.
                        var error = results.FirstOrDefault()?.Error;
                        // One message per new parameter, each with the raw ParameterResults; a
                        // batch with no new parameter still sends one message so the requester
                        // sees progress and any error.
                        if (distinctParameters.Count > 0)
                            foreach (var distinctParameter in distinctParameters)
                            {
                                var response = new ListParametersResult
                                {
                                    Parameter = distinctParameter,
                                    Progress = progress.Value,
                                    Error = error
                                };
                                replyTo.Tell(
                                    new BusListParametersProgressMessage(progress, response, onNext.ParameterResults),
                                    self);
                            }
                        else
                        {
                            var response = new ListParametersResult
                            {
                                Progress = progress.Value,
                                Error = error
                            };
                            replyTo.Tell(
                                new BusListParametersProgressMessage(progress, response, null),
                                self);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure while handling one response is mapped to a result and relayed;
                        // the subscription stays alive for later responses.
                        logService.Error("Errored: " + e.CreateReport());
                        var response = MapperService.Map<ListParametersResult>(e);
                        replyTo.Tell(
                            new BusListParametersProgressMessage(progress, response, null),
                            self);
                    }
                },
                // ReSharper disable once AccessToModifiedClosure
                onError: onError =>
                {
                    // A stream error ends the request through HandleError with the same progress,
                    // requester, self and parent.
                    logService.Error("Errored: " + onError.CreateReport());
                    HandleError(progress, onError, MapperService, replyTo, self, parent);
                    // ReSharper disable once AccessToDisposedClosure
                    parameterRequestDisposable?.Dispose();
                },
                onCompleted: () =>
                {
                    logService.Info("Completed.");
                    progress.MarkAsCompleted();
                    var reply = new BusListParametersCompletedMessage(progress);
                    replyTo.Tell(reply, self);
                    // On this path the parent gets a separate copy only when it is not also the
                    // requester, so it never receives the completed message twice.
                    if (!parent.Equals(replyTo))
                        parent.Tell(reply, self);
                    // ReSharper disable once AccessToDisposedClosure
                    parameterRequestDisposable?.Dispose();
                });
        }
        catch (Exception e)
        {
            // Exceptions from splitting inputs, building the streams or subscribing land here and
            // go through the same HandleError path as stream errors.
            logService.Error("Errored: " + e.CreateReport());
            HandleError(progress, e, MapperService, replyTo, self, parent);
            // ReSharper disable once AccessToModifiedClosure
            parameterRequestDisposable?.Dispose();
        }
    }

    /// <summary>
    /// Creates the request observable for a group of inputs, broadcast requests first, then node requests
    /// </summary>
    /// <param name="message">Request message</param>
    /// <param name="parameterInputs">Inputs, with or without <see cref="IListParameterInput.NodeId"/></param>
    /// <param name="cancellationTokenSource">Cancellation to use</param>
    /// <returns></returns>
    private async Task<IObservable<TResponse>?> CreateParameterRequestObservable(BusListParametersMessage message, IEnumerable<IListParameterInput>? parameterInputs, CancellationTokenSource cancellationTokenSource)
    {
        // Inputs with a null NodeId go to the broadcast factory; all others go to the node
        // factory.
        var broadcastInput = parameterInputs
            .Where(lpi => lpi.NodeId == null)
            .ToList();

        var nodeIdInputs = parameterInputs
            .Where(lpi => lpi.NodeId != null)
            .ToList();

        // A node qualifies when IgnoreMswPresence is set or its MainSoftware has a non-empty
        // PartNumber; the same list goes to both factories.
        var nodes = message.NodeActors.Select(na => na.Key)
            .Where(x => message.IgnoreMswPresence || x.MainSoftware != null &&
                                                  !string.IsNullOrEmpty(x.MainSoftware.PartNumber))
            .ToList();

        // The broadcast factory is awaited to completion before the node factory is called.
        var broadcastObservables = await CreateBroadcastObservables(
            broadcastInput,
            message.Connection,
            message.ConnectionInformation,
            message.ProductInformation,
            message.PartnerId!,
            nodes,
            message.ParameterProperty.Value,
            cancellationTokenSource);

        var nodeObservables = await CreateNodeObservables(
            nodeIdInputs,
            message.Connection,
            message.ConnectionInformation,
            message.ProductInformation,
            message.PartnerId!,
            nodes,
            message.ParameterProperty.Value,
            cancellationTokenSource);

        // Broadcast streams run in sequence and node streams concurrently; each combiner returns
        // null for a null or empty list.
        var broadcastObservable = ConcatObservables(broadcastObservables);
        var nodesObservable = MergeObservables(nodeObservables);

        // With both present, the node part is subscribed only after the broadcast part completes,
        // and progress is averaged again over the two parts. E.g. broadcast ended at 100 and nodes
        // averaging 50 give (100 + 50) / 2 = 75.
        if (broadcastObservable != null && nodesObservable != null)
            return ConcatObservables([broadcastObservable, nodesObservable]);
        if (broadcastObservable != null) return broadcastObservable;

        return nodesObservable;
    }
    /// <summary>
    /// Subscribes all sources at once, with the concurrency limit equal to the source count, and
    /// tags each item with its source index. The cache keeps each source's last progress, starting
    /// at 0, and each item is cloned with the integer average. E.g. three sources at 100, 50 and 0
    /// give 150 / 3 = 50. The cache is created once per call and is shared by every subscription to
    /// the returned observable.
    /// </summary>
    protected virtual IObservable<TResponse>? MergeObservables(IEnumerable<IObservable<TResponse>>? observables)
    {
        if (observables.IsNullOrEmpty())
            return null;
        var progressCache = new ConcurrentDictionary<int, int>(
            Enumerable.Range(0, observables.Count()).ToDictionary(x => x, a => 0));
        return Observable.Merge(observables.Select((source, sourceIndex) => source.Select(item => (sourceIndex, item))), observables.Count())
            .Select(tagged =>
            {
                var (index, onNext) = tagged;
                // Progress is stored as int, and the average truncates: 100 and 33 give 133 / 2 =
                // 66.
                progressCache[index] = (int)onNext.Progress;
                // The divisor is the number of sources, so sources that have not reported yet pull
                // the average down.
                var newProgress = (uint)(progressCache.Values.Sum() / progressCache.Count);
                return CloneResponse(onNext, newProgress);
            });
    }

    /// <summary>
    /// Same averaging as MergeObservables, but sources run one after another, so finished sources
    /// keep their last value and those not yet started count as 0. E.g. two sources, the first
    /// ended at 100 and the second now at 40, give (100 + 40) / 2 = 70.
    /// </summary>
    protected virtual IObservable<TResponse>? ConcatObservables(IEnumerable<IObservable<TResponse>>? observables)
    {
        if (observables.IsNullOrEmpty())
            return null;
        var progressCache = new ConcurrentDictionary<int, int>(
            Enumerable.Range(0, observables.Count()).ToDictionary(x => x, a => 0));
        // Sources are subscribed one at a time, in order. Each item carries the index of its
        // source.
        return Observable.Concat(observables.Select((source, sourceIndex) => source.Select(item => (sourceIndex, item))))
            .Select(tagged =>
            {
                var (index, onNext) = tagged;
                progressCache[index] = (int)onNext.Progress;
                var newProgress = (uint)(progressCache.Values.Sum() / progressCache.Count);
                return CloneResponse(onNext, newProgress);
            });
    }
}
