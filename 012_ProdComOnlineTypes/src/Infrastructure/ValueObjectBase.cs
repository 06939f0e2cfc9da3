/*
 * Builds a lookup from each concrete class deriving from ValueObjectBase in this assembly to its
 * readable public instance properties, so derived types can read their property lists without
 * repeating reflection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace ProdComOnline.Types.Infrastructure;

// base class for value objects that caches the readable public instance properties of each derived type
public abstract class ValueObjectBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected static IReadOnlyDictionary<Type, IReadOnlyList<PropertyInfo>> PropertyCache { get; private set; }

    static ValueObjectBase()
    {
        // Filled once in the static constructor, before the type is first used; derived classes
        // declared in other assemblies are not in the cache.
        PropertyCache =
            typeof(ValueObjectBase).Assembly
            .GetTypes()
            .Where(t => typeof(ValueObjectBase).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract)
            .Select(t => new { Type = t, Properties = t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead).ToList() })
            .Select(b => new { b.Type, b.Properties })
            .ToDictionary(x => x.Type, x => (IReadOnlyList<PropertyInfo>)x.Properties);
    }
}
