/*
 * Read-only, indexable view over a snapshot of a sequence. The constructor copies the sequence
 * into a list, so later changes to the source are not seen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Utilities;

internal class Indexable<T> : IIndexable<T>
{
    private readonly List<T> collection;

    public Indexable(IEnumerable<T> collection)
    {
        this.collection = collection.ToList();
    }

    public IEnumerator<T> GetEnumerator() => collection.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public T this[int index] => collection[index];

    public int Count => collection.Count;
}
