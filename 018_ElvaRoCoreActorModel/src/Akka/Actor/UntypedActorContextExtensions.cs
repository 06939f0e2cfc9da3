using Akka.DependencyInjection;
using ElvaRo.Core.ActorModel;
using ElvaRo.Core.ActorModel.Interfaces;

namespace Akka.Actor;

internal static class UntypedActorContextExtensions
{
    public static IActorRef CreateActor<TActor>(this IUntypedActorContext self, string name)
        where TActor : ActorBase, IActor
    {
        ArgumentNullException.ThrowIfNull(self);
        // A blank name is rejected here, so the GetActorName call below always returns the given
        // name unchanged.
        ArgumentException.ThrowIfNullOrWhiteSpace(name);

        name = ActorNamingHelper.GetActorName<TActor>(name);
        var props = DependencyResolver.For(self.System).Props<TActor>();

        return self.ActorOf(props, name);
    }

    public static IActorRef CreateActor<TActor>(this IUntypedActorContext self)
        where TActor : ActorBase, IActor
    {
        var actorName = ActorNamingHelper.GetActorName<TActor>();
        var index = ActorNamingHelper.GetNextIndex<TActor>();
        var fullName = $"{actorName}_{index}";

        // The counter was already advanced before the named overload checks self for null.
        return self.CreateActor<TActor>(fullName);
    }
}
