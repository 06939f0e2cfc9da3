/*
 * Non-generic root of the value-object hierarchy, holding a process-wide, thread-safe cache of
 * each type's public instance properties so most lookups for a type reuse an earlier reflection
 * result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AdapterLocate.Commons.Models;

public abstract class ValueObjectBase
{
    private static readonly ConcurrentDictionary<Type, IReadOnlyList<PropertyInfo>> propertyCache
        = new ConcurrentDictionary<Type, IReadOnlyList<PropertyInfo>>();

    protected static IReadOnlyList<PropertyInfo> GetPropertyCache(Type type)
    {
        if (propertyCache.ContainsKey(type))
        {
            return propertyCache[type];
        }

        var propertyInfoList = type
            .GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .ToList();

        // If two threads miss the cache together, both build a list; TryAdd keeps the first, and
        // the other caller returns its own list of the same properties.
        propertyCache.TryAdd(type, propertyInfoList);

        return propertyInfoList;
    }
}
