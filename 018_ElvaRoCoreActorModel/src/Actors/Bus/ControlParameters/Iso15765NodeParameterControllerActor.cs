/*
 * Sends a parameter control request to an ISO 15765 node for every input that names a node,
 * awaiting each request in turn and joining the returned response streams end to end so responses
 * arrive in input order. RequestControlParameters builds that chain through CreateObservables and
 * then subscribes to it. Each response goes through the base HandleResult, a stream error goes to
 * HandleError, and completion sends a completed message with the collected results. Before each
 * request that does not give control back, an extended diagnostic session is entered once per
 * parameter and recorded in the message's NodeControlParameterCache. On completion, a give-back
 * input whose parameter is in that cache removes the entry and leaves the session.
 */
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.ControlParameters;
using Akka.Actor;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Akka.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlusWrapper;
using ElvaRo.Core.ActorModel.Actors.Node.ControlParameters;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ControlAction = ElvaRo.Core.ValueObjects.ParameterAggregate.ControlAction;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ControlParameters;

/// <summary>
/// Actor for ISO 15765 CAN nodes: sends one Tea2Plus control request per parameter input, streams
/// results to ReplyTo as progress and opens an extended diagnostic session before any action that
/// takes control; giving control back to the node leaves it.
/// </summary>
internal class Iso15765NodeParameterControllerActor : NodeParameterControllerActorBase<IIso15765CanNode, ITea2PlusParameterControlResponse>
{
    private readonly IDataSourceFactory dataSourceFactory;
    /// <summary>
    /// Enters and leaves the node's extended diagnostic session; used only by EnterExtendedSession
    /// and LeaveExtendedSession.
    /// </summary>
    private readonly ITea2PlusExtendedSessionService extendedSessionService;

    public Iso15765NodeParameterControllerActor(IApciPlusService apciPlusService, IDataSourceFactory dataSourceFactory,
        IMapperService mapperService, ILogService logService,
        ITea2PlusExtendedSessionService extendedSessionService,
        ISerializer serializer)
        : base(apciPlusService, mapperService, logService, serializer)
    {
        ArgumentNullException.ThrowIfNull(dataSourceFactory);

        this.dataSourceFactory = dataSourceFactory;
        this.extendedSessionService = extendedSessionService;
    }

    protected override async Task RequestControlParameters(
        NodeControlParametersMessage<IIso15765CanNode> message,
        SingleProgress progress,
        CancellationTokenSource cancellationTokenSource)
    {
        // Parent, Self and ReplyTo are captured before the first await because the actor Context
        // is only usable while the actor processes a message, not in the continuation or in the Rx
        // callbacks that run later.
        var parent = Context.Parent;
        var replyTo = message.ReplyTo;
        var self = Context.Self;
        var resultParameters = new List<IParameterId>();
        try
        {
            var parameterControlObservable = await CreateControlParameterRequestObservable(message, cancellationTokenSource);

            // Results keep reaching ReplyTo through the subscription's callbacks after this method
            // has returned.
            SubscribeToParameterControl(parent, self, cancellationTokenSource, message, parameterControlObservable, resultParameters, progress);
        }
        catch (Exception exception)
        {
            // Failures while building or sending the requests, before any subscription exists, are
            // reported through the same HandleError path that stream errors use.
            HandleError(progress, exception, MapperService, replyTo, self, parent);
        }
    }

    private async Task<IObservable<ITea2PlusParameterControlResponse>> CreateControlParameterRequestObservable(
        NodeControlParametersMessage<IIso15765CanNode> message,
        CancellationTokenSource cancellationTokenSource)
    {
        var observables = await CreateObservables(message, cancellationTokenSource);

        if (!observables.Any())
        {
            return Observable.Merge(observables);
        }

        // Concat subscribes to each stream only after the previous one completes, so for inputs A,
        // B and C the chain is (A then B) then C and responses keep input order; the chain
        // completes when the last stream does.
        return observables.Aggregate((current, next) => current.Concat(next));
    }

    private void SubscribeToParameterControl(
        IActorRef parent,
        IActorRef? self,
        CancellationTokenSource sessionCts,
        NodeControlParametersMessage<IIso15765CanNode> message,
        IObservable<ITea2PlusParameterControlResponse> parameterControlObservable,
        List<IParameterId> resultParameters,
        SingleProgress progress
    )
    {
        // Collects the results from every onNext call; the whole list goes into the completed
        // message.
        var results = new List<Core.Interfaces.Results.ControlParametersResult>();
        var replyTo = message.ReplyTo;

        // Set to null first so the callbacks can capture it; if the stream finishes during
        // Subscribe itself the variable is still null, hence the null-conditional Dispose.
        IDisposable? parameterControlDisposable = null;
        parameterControlDisposable = parameterControlObservable.Subscribe(
            onNext: onNext =>
            {
                try
                {
                    HandleResult(self, message, results, resultParameters, onNext, progress);
                }
                catch (Exception exception)
                {
                    // A failure while handling one response is turned into an error result and
                    // sent as progress, so the stream goes on with the remaining parameters.
                    var errorResult = MapperService.Map<Core.Interfaces.Results.ControlParametersResult>(exception);
                    replyTo.Tell(new Messages.Node.ControlParameters.NodeControlParametersProgressMessage(progress, errorResult), self);
                }
            },
            onError: onError =>
            {
                LogService.Error("Errored: " + onError.CreateReport());
                HandleError(progress, onError, MapperService, replyTo, self, parent);
                parameterControlDisposable?.Dispose();
                // Cancels the token that was passed to HandleAsync for these requests.
                sessionCts?.Cancel();
            },
            onCompleted: () =>
            {
                LogService.Info("Completed.");
                progress.MarkAsCompleted();

                var completedMessage = new Messages.Node.ControlParameters.NodeControlParametersCompletedMessage(progress, results);

                replyTo.Tell(completedMessage, self);

                // When the requester is the parent itself, the completed message is sent once, not
                // twice.
                if (!parent.Equals(replyTo))
                {
                    parent.Tell(completedMessage, self);
                }

                // Runs after the completed message is sent, and its own failures are only logged,
                // so it cannot hold back the reply.
                LeaveExtendedSession(message);

                parameterControlDisposable?.Dispose();
            });
    }

    private void LeaveExtendedSession(NodeControlParametersMessage<IIso15765CanNode> message)
    {
        try
        {
            // ReSharper disable once PossibleMultipleEnumeration
            var controlParameterInput = message.ControlParameterInputs
                .FirstOrDefault(x => x.ControlAction == ControlAction.ReturnControlToNode);

            // Only the first give-back input is looked at. The session is left only if that
            // parameter has a cache entry, meaning EnterExtendedSession opened it; the entry is
            // removed before leaving so a later take-control request enters the session again.
            if (controlParameterInput is null || !message.NodeControlParameterCache.ContainsKey(controlParameterInput.ParameterId))
            {
                return;
            }

            message.NodeControlParameterCache.Remove(controlParameterInput.ParameterId);

            var tea2PlusNode = MapperService.Map<ITea2PlusNode>(message.Node);

            extendedSessionService.LeaveNodeSession(message.Connection, tea2PlusNode.Id);
        }
        catch (Exception exception)
        {
            LogService.Error("LeaveExtendedSession Errored: " + exception.CreateReport());
        }
    }

    private void EnterExtendedSession(NodeControlParametersMessage<IIso15765CanNode> message, IControlParameterInput input, ITea2PlusNode node)
    {
        try
        {
            // Giving control back needs no new session; a parameter already in the cache means a
            // session was entered for it earlier and is reused.
            if (input.ControlAction == ControlAction.ReturnControlToNode
                || message.NodeControlParameterCache.ContainsKey(input.ParameterId))
            {
                return;
            }

            // Runs before CreateObservables sends the request for this input. The cache entry is
            // added only after Enter succeeds, so if Enter throws, the next input for the same
            // parameter tries again.
            extendedSessionService.EnterNodeSession(message.Connection, node.Id);

            message.NodeControlParameterCache.Add(input.ParameterId, input.ControlAction);
        }
        catch (Exception exception)
        {
            // Errors are only logged, so the request for this input is still sent.
            LogService.Error("EnterExtendedSession Errored: " + exception.CreateReport());
        }
    }

    private async Task<IReadOnlyList<IObservable<ITea2PlusParameterControlResponse>>> CreateObservables(
        NodeControlParametersMessage<IIso15765CanNode> message,
        CancellationTokenSource cancellationTokenSource)
    {
        // Inputs without a NodeId are dropped; ToList fixes the filtered set so it is counted and
        // looped over from one enumeration.
        var controlParameterInputs = message.ControlParameterInputs
            .Where(lpi => lpi.NodeId is not null)
            // ReSharper disable once PossibleMultipleEnumeration
            .ToList();
        if (controlParameterInputs.IsNullOrEmpty())
        {
            return null!;
        }

        var observables = new List<IObservable<ITea2PlusParameterControlResponse>>(controlParameterInputs.Count);
        // Each request is awaited before the next input is handled, so sessions are entered and
        // requests issued one at a time, in input order.
        foreach (var controlParameterInput in controlParameterInputs)
        {
            // Mapped once per input and shared by the session call and the request, so both use
            // the same node Id.
            var tea2PlusNode = MapperService.Map<ITea2PlusNode>(message.Node);

            EnterExtendedSession(message, controlParameterInput, tea2PlusNode);

            var request = new Tea2PlusParameterControlRequest
            {
                Connection = message.Connection,
                Node = tea2PlusNode,
                Fingerprint = MapperService.Map<ITea2PlusFingerprint>(message.PartnerId),
                DataSource = dataSourceFactory.CreateDataSource(message.ConnectionInformation, message.ProductInformation),
                InputOutput = new Tea2PlusParameter
                {
                    Id = MapperService.Map<ITea2PlusParameterId>(controlParameterInput.ParameterId),
                    Value = MapperService.Map<ApciPlusWrapper.Domain.ValueRecord.IValueRecord>(controlParameterInput.Value)
                },
                Action = MapperService.Map<ApciPlusWrapper.Domain.ControlAction>(controlParameterInput.ControlAction)
            };

            // The response stream returned here is only stored; the subscription to the joined
            // chain happens later in SubscribeToParameterControl.
            var result = await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token);

            observables.Add(result);
        }

        return observables;
    }
}
