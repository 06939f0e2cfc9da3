/*
 * Runs one DoIP entity request per actor and streams the outcome back to the requester. When the
 * actor receives a request message, it maps the request into a wrapper request and gets an
 * observable of responses from the APCI-Plus service. It then switches to the Busy state and sends
 * a progress message for each response. On error it hands off to HandleError. On completion it
 * sends a completed message to the requester and, if different, to the parent. A single
 * SingleProgress instance is shared by every message the request emits.
 */
using System.Diagnostics.CodeAnalysis;
using Akka.Actor;
using Akka.DependencyInjection;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListNodes;

internal class BusDoipEntityRequesterActor : ProdComActorBase
{
    private readonly IMapperService mapperService;
    private readonly ILogService logService;
    private readonly IApciPlusService apciPlusService;

    public BusDoipEntityRequesterActor([DisallowNull] IMapperService mapperService, [DisallowNull] ILogService logService, [DisallowNull] IApciPlusService apciPlusService)
    {
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(logService);
        ArgumentNullException.ThrowIfNull(apciPlusService);

        this.mapperService = mapperService;
        this.logService = logService;
        this.apciPlusService = apciPlusService;
    }

    protected override void PreStart()
    {
        // Starting in Idle makes the request message the only one this actor handles after it
        // starts.
        Become(() => Idle());
    }

    private void Idle()
    {
        ReceiveAsync<BusRequestDoipEntityMessage>(RequestDoipEntity);
    }

    /// <summary>
    /// No handlers are registered here, so once the actor enters this state, incoming messages,
    /// including a second request, match nothing.
    /// </summary>
    private void Busy(CancellationTokenSource cancellationTokenSource)
    {
    }

    private async Task RequestDoipEntity(BusRequestDoipEntityMessage message)
    {
        // Parent and Self are copied into locals because the observable callbacks may run outside
        // the actor's message processing, where Akka's Context must not be used.
        var parent = Context.Parent;
        var replyTo = message.ReplyTo;
        var self = Context.Self;
        var progress = new SingleProgress();
        IDisposable? doipEntityRequestDisposable = null;

        try
        {
            var cancellationTokenSource = new CancellationTokenSource();
            // The observable is created before Become, so a failure in mapping or in HandleAsync
            // reaches the outer catch while the actor is still Idle.
            var observable = await CreateRequestObservable(message, cancellationTokenSource);

            Become(() => Busy(cancellationTokenSource));
            // This first message carries no result and tells the requester the request has started
            // before any response arrives.
            replyTo.Tell(new BusRequestDoipEntityProgressMessage(progress), self);

            doipEntityRequestDisposable = observable.Subscribe(onNext: onNext =>
            {
                try
                {
                    logService.Info($"Progress: {onNext.Progress}");
                    progress.UpdateProgress(onNext.Progress);

                    // If mapping or sending fails, the failure is mapped to a result and reported,
                    // and the subscription stays open.
                    var result = mapperService.Map<DoipEntityResult>(onNext);
                    var updateProgressMessage = new BusRequestDoipEntityProgressMessage(progress, result);
                    replyTo.Tell(updateProgressMessage, self);
                }
                catch (Exception exception)
                {
                    logService.Error($"OnNextException: {exception.CreateReport()}");
                    var result = mapperService.Map<DoipEntityResult>(exception);
                    replyTo.Tell(new BusRequestDoipEntityProgressMessage(progress, result), self);
                }
            }, onError: onError =>
            {
                logService.Error($"Errored: {onError.CreateReport()}");
                HandleError(onError, mapperService, replyTo, self, parent);
                // The null-conditional covers an error raised during Subscribe itself, before the
                // disposable has been assigned.
                doipEntityRequestDisposable?.Dispose();
            }, onCompleted: () =>
            {
                logService.Info("Completed.");
                progress.MarkAsCompleted();

                var completedMessage = new BusRequestDoipEntityCompletedMessage(progress);
                replyTo.Tell(completedMessage, self);

                // The parent is told separately only when it is not already the requester, so it
                // does not get the completed message twice.
                if (!parent.Equals(replyTo))
                {
                    parent.Tell(completedMessage, self);
                }

                doipEntityRequestDisposable?.Dispose();
            });

        }
        catch (Exception exception)
        {
            logService.Error($"Progress: {exception.CreateReport()}");
            HandleError(exception, mapperService, replyTo, self, parent);
            doipEntityRequestDisposable?.Dispose();
        }
    }

    private async Task<IObservable<ITea2PlusDoipEntityResponse>> CreateRequestObservable(BusRequestDoipEntityMessage message, CancellationTokenSource cancellationTokenSource)
    {
        var adapter = mapperService.Map<IAdapter>(message.Adapter);
        var properties = mapperService.Map<IDoipEntityRequestProperties>(message.Properties);

        var request = new Tea2PlusDoipEntityRequest
        {
            Adapter = adapter,
            Properties = properties
        };

        // The token comes from the source created by the caller, which also passes it to Busy.
        return await apciPlusService.HandleAsync<ITea2PlusDoipEntityResponse>(request, cancellationTokenSource.Token);
    }
}
