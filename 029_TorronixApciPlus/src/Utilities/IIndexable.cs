/*
 * Read-only indexed collection that is also enumerable; implementers supply indexer, Count and
 * enumeration.
 */
using System.Collections;

namespace Torronix.ApciPlus.Utilities;

public interface IIndexable<T> : IEnumerable<T>
{
    T this[int index] { get; }
    int Count { get; }
}
