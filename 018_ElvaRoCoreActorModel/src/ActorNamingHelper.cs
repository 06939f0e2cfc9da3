using Akka.Actor;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Domain;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;

namespace ElvaRo.Core.ActorModel;

internal static class ActorNamingHelper
{
    private const string ActorSuffix = "Actor";
    /// <summary>
    /// Holds one counter per closed actor type. StrongBox lets Interlocked update the stored long
    /// in place.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, StrongBox<long>> _actorIndexCache = new();

    /// <summary>
    /// The first call for a type returns 1. The counter is process-wide and never reset, and the
    /// cast to ulong assumes it stays non-negative.
    /// </summary>
    internal static ulong GetNextIndex<TActor>()
        where TActor : ActorBase, IActor
    {
        // Retrieve or create the counter box for this actor type
        var box = _actorIndexCache.GetOrAdd(typeof(TActor), _ => new StrongBox<long>(0L));

        // Atomically increment the counter and return the new value
        return (ulong)Interlocked.Increment(ref box.Value);
    }

    /// <summary>
    /// A non-blank name is returned as is. Otherwise the type name is used without its generic
    /// arity and without a trailing "Actor" (case-insensitive); for example, "OrderActor`1" becomes
    /// "Order".
    /// </summary>
    internal static string GetActorName<TActor>(string name = null)
        where TActor : ActorBase, IActor
    {
        if (!string.IsNullOrWhiteSpace(name))
        {
            return name;
        }

        var type = typeof(TActor);
        if (type.IsGenericType)
        {
            var typeDefName = type.GetGenericTypeDefinition().Name; // e.g. "MyActor`1"
            name = typeDefName[..typeDefName.IndexOf('`')];
        }
        else
        {
            name = type.Name;
        }

        // Strip off the "Actor" suffix if present
        if (name.EndsWith(ActorSuffix, StringComparison.OrdinalIgnoreCase))
        {
            // A type named exactly "Actor" would end up with an empty name here.
            name = name[..^ActorSuffix.Length];
        }

        return name;
    }
}
