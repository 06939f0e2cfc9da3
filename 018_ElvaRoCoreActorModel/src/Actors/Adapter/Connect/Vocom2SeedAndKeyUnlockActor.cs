using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.Connect;

/// <summary>
/// Unlocks a Vocom2 adapter by seed and key: the adapter's reservation hands its seed to the auth
/// service and sends back the key it answers. It unlocks as the SSL unlock actor does, and tells the
/// requester first that the unlock has started.
/// </summary>
internal class Vocom2SeedAndKeyUnlockActor : Vocom2SslUnlockActor
{
    public Vocom2SeedAndKeyUnlockActor(IMapperService mapperService, IAuthService authService)
        : base(mapperService, authService)
    {
    }

    protected override void OnUnlockStarted(Vocom2UnlockMessage message, SingleProgress progress)
        => message.ReplyTo.Tell(new Vocom2UnlockProgressMessage(progress));
}
