/*
 * Runs a one-shot Vocom2 adapter unlock as an Akka actor with three behaviours: Idle, Unlocking
 * and Unlocked. In Idle, a Vocom2UnlockMessage maps its adapter to IVocom2V3 and awaits the
 * reservation with the auth service, tracking the outcome in a SingleProgress. Success moves to
 * Unlocked and replies with a completion message; failure returns to Idle and replies with an
 * ErroredMessage. Any other IMessage gets an InvalidStateMessage.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.Exceptions;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.Connect;

internal class Vocom2SslUnlockActor : ProdComActorBase
{
    private readonly IMapperService mapperService;
    private readonly IAuthService authService;

    /// <summary>
    /// Both services are required: a null throws ArgumentNullException before the actor enters
    /// Idle.
    /// </summary>
    public Vocom2SslUnlockActor(IMapperService mapperService, IAuthService authService)
    {
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(authService);

        this.mapperService = mapperService;
        this.authService = authService;

        Become(Idle);
    }

    private void Idle()
    {
        // accept only Unlock
        ReceiveAsync<Vocom2UnlockMessage>(async message =>
        {
            SingleProgress progress = new();

            Become(Unlocking);

            try
            {
                // The hook runs inside the try, so an exception it throws is reported as an
                // ErroredMessage, the same as a failed reservation.
                OnUnlockStarted(message, progress);
                await mapperService.Map<IVocom2V3>(message.Adapter).ReserveAdapterAsync(authService);

                progress.MarkAsCompleted();

                // Unlocked has no handler for unlock messages, so a second unlock is answered with
                // InvalidStateMessage.
                Become(Unlocked);

                Vocom2UnlockCompletedMessage completeMessage = new(progress);
                // Results go to message.ReplyTo, while state warnings go to Sender.
                message.ReplyTo.Tell(completeMessage);
            }
            catch (Exception ex)
            {
                progress.MarkAsErrored();

                // Any exception type is mapped to a ProdComException before it goes into the
                // reply.
                ProdComException pex = mapperService.Map<ProdComException>(ex);

                // A failed unlock returns to Idle, so a retried unlock is accepted.
                Become(Idle);

                ErroredMessage errorMessage = new(pex, progress);
                message.ReplyTo.Tell(errorMessage);
            }
        });

        // if any other message, warn
        Receive<IMessage>(
            message => Sender.Tell(new InvalidStateMessage(
                message,
                nameof(Idle),
                $"{nameof(Vocom2SslUnlockActor)} only accepts {nameof(Vocom2UnlockMessage)}. {message.GetType().Name}"
                ))
            );
    }

    /// <summary>
    /// Called when an unlock starts, before the reservation.
    /// </summary>
    protected virtual void OnUnlockStarted(Vocom2UnlockMessage message, SingleProgress progress)
    {
    }

    private void Unlocking()
    {
        // if any other message, warn
        Receive<IMessage>(message => Sender.Tell(new InvalidStateMessage(
            message, 
            nameof(Unlocking), 
            $"{nameof(Vocom2SslUnlockActor)} can NOT be interrupted while Unlocking. {message.GetType().Name}"
            ))
        );
    }

    /// <summary>
    /// No handler in this actor calls Become from here, so Unlocked is final.
    /// </summary>
    private void Unlocked()
    {
        // if any other message, warn
        Receive<IMessage>(message => Sender.Tell(new InvalidStateMessage(
            message,
            nameof(Unlocked),
            $"{nameof(Vocom2SslUnlockActor)} can NOT execute any other action. {message.GetType().Name}"
            ))
        );
    }
}
