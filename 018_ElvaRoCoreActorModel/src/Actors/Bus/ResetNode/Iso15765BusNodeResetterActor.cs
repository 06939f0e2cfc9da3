/*
 * Runs a node reset on an ISO 15765 bus as an actor and streams its progress to the requester. In
 * Idle, a BusResetNodeMessage has its reset type and nodes mapped into a Tea2PlusResetNodeRequest,
 * which IApciPlusService turns into a response stream. The actor then switches to Busy, where a
 * CancelMessage cancels the request, and relays each progress update to ReplyTo. Errors go through
 * HandleError, and completion also reaches the parent.
 */
using Akka.Actor;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ResetNode;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ResetNode;

internal class Iso15765BusNodeResetterActor : ProdComActorBase
{
    private readonly IApciPlusService apciPlusService;
    private readonly IMapperService mapperService;
    private readonly ILogService logService;
    /// <summary>
    /// One record for the actor's lifetime; every progress and completed message carries this same
    /// instance.
    /// </summary>
    private readonly SingleProgress progress = new();

    public Iso15765BusNodeResetterActor(
        [DisallowNull] IApciPlusService apciPlusService,
        [DisallowNull] IMapperService mapperService,
        [DisallowNull] ILogService logService)
    {
        // DisallowNull only guides nullability analysis, so these checks reject null at run time.
        ArgumentNullException.ThrowIfNull(apciPlusService);
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(logService);
        this.apciPlusService = apciPlusService;
        this.mapperService = mapperService;
        this.logService = logService;
    }

    protected override void PreStart()
    {
        Become(Idle);
    }

    private void Idle()
    {
        ReceiveAsync<BusResetNodeMessage>(ResetNodeAsync);
    }

    private async Task ResetNodeAsync(BusResetNodeMessage message)
    {
        var replyTo = message.ReplyTo;
        // Self and Context must not be read from stream callbacks, which can run off the actor's
        // thread, so both are captured here while still inside the handler.
        var self = Self;
        var parent = Context.Parent;
        // Stays null until Subscribe returns, so a callback that fires during Subscribe skips the
        // dispose.
        IDisposable? disposable = null;
        try
        {
            var cancellationToken = new CancellationTokenSource();

            var ecuResetSubfunction = mapperService.Map<ECUResetSubfunction>(message.ResetType);
            var nodes = mapperService.Map<IReadOnlyList<ITea2PlusNode>>(message.Nodes);
            var request = new Tea2PlusResetNodeRequest(message.Connection, ecuResetSubfunction, nodes);

            var stream = await apciPlusService.HandleAsync<ITea2PlusResetNodeResponse>(request, cancellationToken.Token);

            // Only reached once HandleAsync succeeds, so a failure to open the stream leaves the
            // actor in Idle; Busy gets the same source whose token went to HandleAsync.
            Become(() => Busy(cancellationToken));

            disposable = stream.Subscribe(
                onNext: (onNext) =>
                {
                    // A fault here is mapped to a ProdComException and sent inside a progress
                    // message rather than escaping into the stream.
                    try
                    {
                        logService.Info($"Progress {onNext.Progress}");
                        progress.UpdateProgress(onNext.Progress);
                        replyTo.Tell(new BusResetNodeProgressMessage(progress), self);
                    }
                    catch (Exception ex)
                    {
                        logService.Error($"Errored: {ex.Message}");
                        var progressException = mapperService.Map<Exceptions.ProdComException>(ex);
                        replyTo.Tell(new BusResetNodeProgressMessage(progress, progressException), self);
                    }
                },
                onError: (onError) =>
                {
                    logService.Info($"Errored: {onError.CreateReport()}");
                    HandleError(progress, onError, mapperService, replyTo, self, parent);
                    disposable?.Dispose();
                },
                onCompleted: () =>
                {
                    logService.Info("Completed.");
                    progress.MarkAsCompleted();
                    var completedMessage = new BusResetNodeCompletedMessage(progress);
                    replyTo.Tell(completedMessage, self);
                    // Unlike the session pump, completion is sent to the parent as well, unless
                    // the parent is also replyTo and has already received it.
                    if (!parent.Equals(replyTo))
                    {
                        parent.Tell(completedMessage, self);
                    }
                    disposable?.Dispose();
                }
            );
        }
        catch (Exception ex)
        {
            // Catches failures from mapping, building the request, opening the stream or
            // subscribing.
            logService.Error("Errored: " + ex.Message);
            HandleError(progress, ex, mapperService, replyTo, self, parent);
            disposable?.Dispose();
        }
    }

    private void Busy(CancellationTokenSource cancellationTokenSource)
    {
        // Handlers are tried in registration order, so a CancelMessage is matched before the
        // IMessage catch-all.
        Receive<CancelMessage>(message =>
        {
            cancellationTokenSource.Cancel();
        });
        Receive<IMessage>((message) =>
        {
            // Rejections go to the Sender, not ReplyTo, and name the rejected message's type.
            Sender.Tell(new InvalidStateMessage(message, nameof(Busy), "Busy, no other action can be performed now. " + message.GetType().Name));
        });
    }
}
