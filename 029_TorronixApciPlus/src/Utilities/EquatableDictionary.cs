/*
 * A Dictionary with value equality. Two dictionaries are equal when they have the same count and
 * each key maps to values that object.Equals treats as equal, regardless of insertion order.
 */
using System;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Utilities
{
    internal class EquatableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public override bool Equals(object obj)
        {
            // An object that is not a Dictionary of the same key and value types becomes null
            // here, so the comparison returns false.
            return Equals(obj as Dictionary<TKey, TValue>);
        }

        public bool Equals(Dictionary<TKey, TValue> other)
        {
            if (other is null)
                return false;

            if (Count != other.Count)
                return false;

            foreach (var pair in this)
            {
                if (!other.TryGetValue(pair.Key, out var value))
                    return false;

                if (!object.Equals(value, pair.Value))
                    return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // The hash is the count, so equal dictionaries always share a hash, and any two
            // dictionaries of the same size collide.
            return Count;
        }
    }
}
