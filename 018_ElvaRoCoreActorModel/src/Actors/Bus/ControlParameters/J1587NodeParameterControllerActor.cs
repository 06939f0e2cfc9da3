/*
 * Sends a parameter control request to a J1587 node for every input that names a node and reports
 * the responses to the requester as they arrive. RequestControlParameters awaits
 * CreateObservables, which issues the requests one by one in input order, joins the returned
 * streams end to end, tells ReplyTo a first progress message and then subscribes. Responses go
 * through the base HandleResult, a stream error goes to HandleError, and completion sends the
 * collected results to both ReplyTo and the parent. Error and completion both dispose the
 * subscription and cancel the token source that the requests were sent with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Akka.Actor;
using Akka.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlusWrapper;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Actors.Node.ControlParameters;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.ControlParameters;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ControlAction = ElvaRo.Core.ValueObjects.ParameterAggregate.ControlAction;
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ControlParameters;

internal class J1587NodeParameterControllerActor : NodeParameterControllerActorBase<IJ1587Node, ITea2ParameterControlResponse>
{
    private readonly IDataSourceFactory dataSourceFactory;

    public J1587NodeParameterControllerActor(IApciPlusService apciPlusService, IDataSourceFactory dataSourceFactory,
        IMapperService mapperService, ILogService logService, ISerializer serializer)
        : base(apciPlusService, mapperService, logService, serializer)
    {
        ArgumentNullException.ThrowIfNull(dataSourceFactory);

        this.dataSourceFactory = dataSourceFactory;
    }

    protected override async Task RequestControlParameters(
        NodeControlParametersMessage<IJ1587Node> message,
        SingleProgress progress,
        CancellationTokenSource cancellationTokenSource)
    {
        // Parent, Self and ReplyTo are read before the await, since the actor Context cannot be
        // used from the continuation or from the Rx callbacks.
        var parent = Context.Parent;
        var replyTo = message.ReplyTo;
        var self = Context.Self;
        var resultParameters = new List<IParameterId>();
        // Declared before the try so both the callbacks and the catch block can dispose it; it
        // stays null if the failure comes before Subscribe.
        IDisposable? parameterControlDisposable = null;
        var results = new List<Core.Interfaces.Results.ControlParametersResult>();
        try
        {
            var parameterControlObservable = await CreateControlParameterRequestObservable(message, cancellationTokenSource);

            // This first progress message carries no result; it reaches the requester after the
            // requests are sent and before any response is handled.
            replyTo.Tell(new Messages.Node.ControlParameters.NodeControlParametersProgressMessage(progress), self);

            parameterControlDisposable = parameterControlObservable.Subscribe(
                onNext: onNext =>
                {
                    try
                    {
                        HandleResult(self, message, results, resultParameters, onNext, progress);
                    }
                    catch (Exception exception)
                    {
                        // A failure on one response becomes an error result sent as progress,
                        // leaving the stream running for the remaining parameters.
                        var errorResult = MapperService.Map<Core.Interfaces.Results.ControlParametersResult>(exception);
                        replyTo.Tell(new Messages.Node.ControlParameters.NodeControlParametersProgressMessage(progress, errorResult), self);
                    }
                },
                onError: onError =>
                {
                    LogService.Info("Errored: " + onError.CreateReport());
                    HandleError(progress, onError, MapperService, replyTo, self, parent);
                    parameterControlDisposable?.Dispose();
                    // Cancels the token that was passed to HandleAsync for every request.
                    cancellationTokenSource?.Cancel();
                },
                onCompleted: () =>
                {
                    LogService.Info("Completed.");
                    progress.MarkAsCompleted();

                    var message = new Messages.Node.ControlParameters.NodeControlParametersCompletedMessage(progress, results);

                    replyTo.Tell(message, self);
                    // Sent to the parent even when the parent is also ReplyTo, in which case it
                    // receives the message twice.
                    parent.Tell(message, self);

                    parameterControlDisposable?.Dispose();
                    // The token source is cancelled on normal completion as well as on error.
                    cancellationTokenSource?.Cancel();
                });
        }
        catch (Exception exception)
        {
            HandleError(progress, exception, MapperService, replyTo, self, parent);
            parameterControlDisposable?.Dispose();
        }
    }

    private async Task<IObservable<ITea2ParameterControlResponse>> CreateControlParameterRequestObservable(
        NodeControlParametersMessage<IJ1587Node> message,
        CancellationTokenSource cancellationTokenSource)
    {
        var observables = await CreateObservables(message, cancellationTokenSource);

        if (!observables.Any())
        {
            // With no inputs CreateObservables returns an empty list, and merging no streams gives
            // one that completes at once, so the requester gets a completed message with no
            // results.
            return observables is not null ? Observable.Merge(observables) : null!;
        }

        // Concat starts each stream only after the previous one completes, so responses come back
        // in input order: for A, B and C the chain is (A then B) then C.
        return observables.Aggregate((current, next) => current.Concat(next));
    }

    private async Task<IReadOnlyList<IObservable<ITea2ParameterControlResponse>>> CreateObservables(NodeControlParametersMessage<IJ1587Node> message,
        CancellationTokenSource cancellationTokenSource)
    {
        // Inputs without a NodeId are skipped; ToList makes the filtered set enumerated once.
        var controlParameterInputs = message.ControlParameterInputs
            .Where(lpi => lpi.NodeId is not null)
            // ReSharper disable once PossibleMultipleEnumeration
            .ToList();
        if (controlParameterInputs.IsNullOrEmpty())
        {
            return new List<IObservable<ITea2ParameterControlResponse>>();
        }

        var observables = new List<IObservable<ITea2ParameterControlResponse>>(controlParameterInputs.Count);
        foreach (var controlParameterInput in controlParameterInputs)
        {
            // The parameter id is cast straight to ITea2Parameter rather than mapped; an id of
            // another type throws InvalidCastException, which reaches the catch in
            // RequestControlParameters.
            var request = new Tea2ParameterControlRequest
            {
                Connection = message.Connection,
                Node = MapperService.Map<ITea2Node>(message.Node),
                Fingerprint = MapperService.Map<ITea2Fingerprint>(message.PartnerId),
                DataSource = dataSourceFactory.CreateDataSource(message.ConnectionInformation, message.ProductInformation),
                InputOutput = (ITea2Parameter)controlParameterInput.ParameterId,
                Action = MapperService.Map<ApciPlusWrapper.Domain.ControlAction>(controlParameterInput.ControlAction)
            };

            // Awaited per input, so requests go out one at a time in input order, and the streams
            // are collected for Concat in the same order.
            var result = await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token);
            observables.Add(result);
        }

        return observables;
    }
}
