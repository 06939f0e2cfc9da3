using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Dordera.ProdCom.Types.Infrastructure
{
    /// <summary>
    /// Non-generic root of <see cref="ValueObjectBase{T}"/>: holds the public instance properties
    /// per runtime type, so reflection runs once per type.
    /// </summary>
    public abstract class ValueObjectBase
    {
        protected static PropertyInfoCache PropertyCache { get; } = new PropertyInfoCache();

        protected sealed class PropertyInfoCache
        {
            private readonly ConcurrentDictionary<Type, IReadOnlyList<PropertyInfo>> cache = new();

            public IReadOnlyList<PropertyInfo> this[Type type] =>
                cache.GetOrAdd(type, t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance).ToList());
        }
    }
}
