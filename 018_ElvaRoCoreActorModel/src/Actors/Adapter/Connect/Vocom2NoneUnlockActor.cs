/*
 * Unlocks an adapter that needs no authentication. On the unlock message it sends a progress
 * report and then an immediate completion. It then enters an Unlocked behaviour with no handlers,
 * so any later message goes unhandled.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.Connect;

internal class Vocom2NoneUnlockActor : ProdComActorBase
{
    public Vocom2NoneUnlockActor()
    {
        Become(Idle);
    }

    #region Behaviours

    private void Idle()
    {
        Receive<Vocom2UnlockMessage>(message =>
        {
            var progress = new SingleProgress();
            Sender.Tell(new Vocom2UnlockProgressMessage(progress));
            progress.MarkAsCompleted();
            Become(Unlocked);
            Sender.Tell(new Vocom2UnlockCompletedMessage(progress));
        });
    }

    private void Unlocked()
    {
    }

    #endregion
}
