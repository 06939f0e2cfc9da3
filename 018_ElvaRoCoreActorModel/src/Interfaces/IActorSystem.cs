using Akka.Actor;

namespace ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// The application's actor system: creates the top-level actors with their dependencies resolved.
/// </summary>
internal interface IActorSystem
{
    IActorRef CreateActor<TActor>()
        where TActor : ActorBase, IActor;
}
