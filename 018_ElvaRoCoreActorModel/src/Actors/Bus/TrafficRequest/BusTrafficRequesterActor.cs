/*
 * Actor that runs one timed bus traffic request through the APCI service and relays its results to
 * whoever asked. It starts in Idle, where a BusTrafficRequestMessage builds the request, awaits an
 * observable from the service, switches to Busy and subscribes. Each progress update, the
 * completion or any error is sent to the requester. Completion and errors also go to the parent.
 * In Busy, a CancelMessage cancels the running request and other IMessage instances get an
 * InvalidStateMessage reply. The shared progress object accumulates state across all updates of
 * the stream.
 */
using Akka.Actor;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace ElvaRo.Core.ActorModel.Actors.Bus.TrafficRequest;

using ElvaRo.ApciPlusWrapper.Commands.Traffic.Tea2;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.TrafficRequest;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;

/// <summary>
///     The purpose of this actor is to detect the traffic on the bus
/// </summary>
internal class BusTrafficRequesterActor : ProdComActorBase
{
    private readonly IApciPlusService apciPlusService;

    private readonly IMapperService mapperService;
    private readonly ILogService    logService;

    private readonly SingleProgress progress = new();
    /// <summary>
    /// Sent as DurationMs, so the two seconds become 2000.
    /// </summary>
    private readonly TimeSpan       duration = TimeSpan.FromSeconds(2);

    public BusTrafficRequesterActor([DisallowNull] IApciPlusService apciPlusService, [DisallowNull] IMapperService mapperService, [DisallowNull] ILogService logService)
    {
        ArgumentNullException.ThrowIfNull(apciPlusService);
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(logService);
        this.apciPlusService = apciPlusService;
        this.mapperService   = mapperService;
        this.logService      = logService;
    }

    protected override void PreStart() => this.Become(() => this.Idle());

    private void Idle() => this.ReceiveAsync<BusTrafficRequestMessage>(async (message) =>
    {
        // Sender, Self and Context.Parent are captured here because the observable callbacks run
        // outside the actor's message handling, where Akka's Context cannot be used.
        var replyTo       = message.ReplyTo;
        var self          = this.Self;
        var parent        = Context.Parent;
        // Declared before Subscribe so the callbacks can dispose their own subscription; it stays
        // null until Subscribe returns.
        IDisposable? disposable = null;
        try
        {
            // Handed to Busy so that a later CancelMessage can cancel the running request.
            var cancellationToken = new CancellationTokenSource();

            var request = new Tea2TrafficRequest
            {
                Connection = message.Connection,
                DurationMs = (int)this.duration.TotalMilliseconds
            };


            var observable = await this.apciPlusService.HandleAsync(request, cancellationToken.Token);
            
            // Only reached after HandleAsync returns, so if it throws the actor stays in Idle and
            // can take a new request.
            this.Become(() => this.Busy(cancellationToken));
            
            disposable = observable.Subscribe(onNext: onNext =>
                {
                    try
                    {
                        this.logService.Info($"Progress {onNext.Progress}");
                        // Progress is updated before mapping, so both the success and the error
                        // reply carry the latest value.
                        this.progress.UpdateProgress(onNext.Progress);
                        var resultMessage = this.mapperService.Map<ITrafficRequestResult>(onNext);
                        replyTo.Tell(new BusTrafficRequestProgressMessage(this.progress, resultMessage), self);
                    }
                    catch (Exception ex)
                    {
                        this.logService.Error("Error " + ex.Message);
                        var error = this.mapperService.Map<ProdComException>(ex);
                        replyTo.Tell(new BusTrafficRequestProgressMessage(this.progress, error), self);
                    }
                },
                onError: onError =>
                {
                    this.logService.Info("Errored: " + onError.CreateReport());
                    HandleError(onError, this.mapperService, replyTo, self, parent);
                    disposable?.Dispose();
                },
                onCompleted: () =>
                {
                    this.logService.Info("Completed.");
                    this.progress.MarkAsCompleted();
                    var completedMessage = new BusTrafficRequestCompletedMessage(this.progress);
                    replyTo.Tell(completedMessage, self);
                    // The parent gets the same completion message as the requester.
                    parent.Tell(completedMessage, self);
                    disposable?.Dispose();
                }
            );
        }
        catch (Exception ex)
        {
            // Failures while starting the request are reported the same way as stream errors.
            HandleError(ex, this.mapperService, replyTo, self, parent);
            disposable?.Dispose();
        }
    });
    
    
    private void Busy(CancellationTokenSource cancellationTokenSource)
    {
        // Registered before the catch-all IMessage handler because Akka matches handlers in
        // registration order.
        this.Receive<CancelMessage>(message =>
        {
            cancellationTokenSource.Cancel();
        });
        
        this.Receive<IMessage>(message =>
        {
            // The reply names the rejected message type so the sender can tell which request was
            // refused.
            this.Sender.Tell(new InvalidStateMessage(message, "Busy", "Busy, no other action can be performed now. " + message.GetType().Name));
        });
        
    }
    
    
}
