/*
 * Adds and removes IKeyable values in object-keyed dictionaries by their Key. Add returns false
 * and keeps the existing entry when the key is already present. Remove drops whatever value is
 * stored under the key.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.Utilities;

internal static class KeyableExtensions
{
    public static bool Add<TValue>(this IDictionary<object, TValue> dict, TValue element) where TValue : IKeyable
    {
        return dict.TryAdd(element.Key, element);
    }

    public static bool Remove<TValue>(this IDictionary<object, TValue> dict, TValue element) where TValue : IKeyable
    {
        return dict.Remove(element.Key, out element);
    }
}
