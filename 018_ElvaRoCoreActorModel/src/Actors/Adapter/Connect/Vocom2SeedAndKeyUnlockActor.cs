using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.Exceptions;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.Connect;

/// <summary>
/// Unlocks a Vocom2 adapter by seed and key: the adapter's reservation hands its seed to the auth
/// service and sends back the key it answers. One successful unlock is final; a failure lets
/// another unlock request through.
/// </summary>
internal class Vocom2SeedAndKeyUnlockActor : ProdComActorBase
{
    private readonly IMapperService mapperService;
    private readonly IAuthService authService;

    public Vocom2SeedAndKeyUnlockActor(IMapperService mapperService, IAuthService authService)
    {
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(authService);
        this.mapperService = mapperService;
        this.authService = authService;
        Become(Idle);
    }

    private void Idle()
    {
        ReceiveAsync<Vocom2UnlockMessage>(async message =>
        {
            SingleProgress progress = new();
            Become(Unlocking);
            try
            {
                message.ReplyTo.Tell(new Vocom2UnlockProgressMessage(progress));
                await mapperService.Map<IVocom2V3>(message.Adapter).ReserveAdapterAsync(authService);
                progress.MarkAsCompleted();
                Become(Unlocked);
                message.ReplyTo.Tell(new Vocom2UnlockCompletedMessage(progress));
            }
            catch (Exception ex)
            {
                progress.MarkAsErrored();
                Become(Idle);
                message.ReplyTo.Tell(new ErroredMessage(mapperService.Map<ProdComException>(ex), progress));
            }
        });
        Receive<IMessage>(message => Sender.Tell(new InvalidStateMessage(
            message,
            nameof(Idle),
            $"{nameof(Vocom2SeedAndKeyUnlockActor)} only accepts {nameof(Vocom2UnlockMessage)}. {message.GetType().Name}")));
    }

    private void Unlocking()
    {
        Receive<IMessage>(message => Sender.Tell(new InvalidStateMessage(
            message,
            nameof(Unlocking),
            $"{nameof(Vocom2SeedAndKeyUnlockActor)} can NOT be interrupted while Unlocking. {message.GetType().Name}")));
    }

    private void Unlocked()
    {
        Receive<IMessage>(message => Sender.Tell(new InvalidStateMessage(
            message,
            nameof(Unlocked),
            $"{nameof(Vocom2SeedAndKeyUnlockActor)} can NOT execute any other action. {message.GetType().Name}")));
    }
}
