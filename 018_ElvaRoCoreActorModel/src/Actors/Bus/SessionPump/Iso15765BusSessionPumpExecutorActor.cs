/*
 * Runs a Tea2Plus session pump for the requested duration on an ISO 15765 bus as an actor,
 * reporting progress to the requester. A BusExecuteSessionPumpMessage received in Idle becomes a
 * Tea2PlusSessionPumpRequest, and the service returns a response stream. The actor then turns
 * Busy, relays progress to ReplyTo, sends completion to ReplyTo and the parent, and routes errors
 * through HandleError.
 */
using Akka.Actor;
using Akka.Event;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlusWrapper.Commands.SessionPump.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.SessionPump;
using ElvaRo.Core.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.Core.ActorModel.Actors.Bus.SessionPump;

internal class Iso15765BusSessionPumpExecutorActor : ProdComActorBase
{
    private readonly IApciPlusService apciPlusService;
    private readonly IMapperService mapperService;
    private readonly ILogService logService;
    /// <summary>
    /// One record for the actor's lifetime, updated in place and carried by every progress and
    /// completed message.
    /// </summary>
    private readonly SingleProgress progress = new();


    public Iso15765BusSessionPumpExecutorActor(
        [DisallowNull] IApciPlusService apciPlusService,
        [DisallowNull] IMapperService mapperService,
        [DisallowNull] ILogService logService)
    {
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
        ReceiveAsync<BusExecuteSessionPumpMessage>(ExecuteSessionPumpAsync);
    }

    private async Task ExecuteSessionPumpAsync(BusExecuteSessionPumpMessage message)
    {
        var replyTo = message.ReplyTo;
        var self = Self;
        // Captured while on the actor's thread because the stream callbacks below cannot rely on
        // Self or Context.
        var parent = Context.Parent;
        IDisposable? disposable = null;
        try
        {
            // The token goes to HandleAsync and the source to Busy, which is how a later
            // CancelMessage reaches the running pump.
            var cancellationToken = new CancellationTokenSource();

            var request = new Tea2PlusSessionPumpRequest(message.Connection, message.Duration);

            var stream = await apciPlusService.HandleAsync<ITea2PlusSessionPumpResponse>(request, cancellationToken.Token);

            // Reached only after the stream opens; if HandleAsync throws, the catch reports it and
            // the actor stays in Idle.
            Become(() => Busy(cancellationToken));

            disposable = stream.Subscribe(
                onNext: (onNext) =>
                {
                    try
                    {
                        logService.Info($"Progress {onNext.Progress}");
                        progress.UpdateProgress(onNext.Progress);
                        replyTo.Tell(new BusExecuteSessionPumpProgressMessage(progress), self);
                    }
                    catch (Exception ex)
                    {
                        // Failures in logging, updating or telling are reported as a progress
                        // message carrying the mapped ProdComException rather than thrown into the
                        // stream.
                        logService.Error($"Error {ex.Message}");
                        var progressException = mapperService.Map<Exceptions.ProdComException>(ex);
                        replyTo.Tell(new BusExecuteSessionPumpProgressMessage(progress, progressException), self);
                    }
                },
                onError: (onError) =>
                {
                    logService.Info($"Errored: {onError.CreateReport()}");
                    // Unlike the reset actor, HandleError here takes no progress record.
                    HandleError(onError, mapperService, replyTo, self, parent);
                    disposable?.Dispose();
                },
                onCompleted: () =>
                {
                    logService.Info("Completed.");
                    progress.MarkAsCompleted();
                    var completedMessage = new BusExecuteSessionPumpCompletedMessage(progress);
                    replyTo.Tell(completedMessage, self);
                    // Skipping the parent when it is also ReplyTo keeps it from getting the
                    // completed message twice.
                    if (!parent.Equals(replyTo))
                    {
                        parent.Tell(completedMessage, self);
                    }
                    // Null if completion fired during Subscribe, before the assignment, in which
                    // case nothing is disposed.
                    disposable?.Dispose();
                }
            );
        }
        catch (Exception ex)
        {
            HandleError(ex, mapperService, replyTo, self, parent);
            disposable?.Dispose();
        }
    }

    private void Busy(CancellationTokenSource cancellationTokenSource)
    {
        Receive<CancelMessage>(message =>
        {
            // Cancels the token given to HandleAsync; any effect on the stream depends on the
            // service.
            cancellationTokenSource.Cancel();
        });
        Receive<IMessage>((message) =>
        {
            // Any other message gets an InvalidStateMessage sent to its Sender while the pump is
            // running.
            Sender.Tell(new InvalidStateMessage(message, nameof(Busy), "Busy, no other action can be performed now. " + message.GetType().Name));
        });
    }
}
