using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Utilities;

/// <summary>   A popable list. </summary>
/// <remarks>   If pop is used, any items added will be flaged as not popped. </remarks>
/// <typeparam name="T">    Generic type parameter. </typeparam>
internal class PopableList<T> : IList<T>
{
    /// <summary>
    /// Popped items stay in the list; the flag makes Pop hand each entry out only once, until it is
    /// removed or replaced.
    /// </summary>
    private readonly List<Popable> popables = new List<Popable>();

    /// <summary>
    /// Every member that touches popables takes this lock; the parameterless Peek and Pop delegate
    /// to overloads that take it.
    /// </summary>
    private readonly System.Threading.Lock _syncObject = new System.Threading.Lock();

    #region IList<T> Members

    public IEnumerator<T> GetEnumerator()
    {
        using var _ = _syncObject.EnterScope();
        // Enumerates a snapshot copied under the lock, so iteration is unaffected by later
        // changes; popped items are included.
        return GetItems().ToList().GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void Add(T item)
    {
        using var _ = _syncObject.EnterScope();
        popables.Add(new Popable(item));
    }

    public void Clear()
    {
        using var _ = _syncObject.EnterScope();
        popables.Clear();
    }

    public bool Contains(T item)
    {
        using var _ = _syncObject.EnterScope();
        return popables.Any(p =>
        {
            var t = p.Item;
            return t.Equals(item);
        });
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
        using var _ = _syncObject.EnterScope();
        GetItems().ToArray().CopyTo(array, arrayIndex);
    }

    public bool Remove(T item)
    {
        using var _ = _syncObject.EnterScope();
        var popable = GetPopable(item);
        return popable != null && popables.Remove(popable);
    }

    public int Count
    {
        get
        {
            using var _ = _syncObject.EnterScope();
            // Counts popped entries too; Peek().Count gives only the unpopped ones.
            return popables.Count;
        }
    }

    bool ICollection<T>.IsReadOnly => false;

    public int IndexOf(T item)
    {
        using var _ = _syncObject.EnterScope();
        var popable = GetPopable(item);
        return (popable == null) ? -1 : popables.IndexOf(popable);
    }

    public void Insert(int index, T item)
    {
        using var _ = _syncObject.EnterScope();
        popables.Insert(index, new Popable(item));
    }

    public void RemoveAt(int index)
    {
        using var _ = _syncObject.EnterScope();
        popables.RemoveAt(index);
    }

    public T this[int index]
    {
        get
        {
            using var _ = _syncObject.EnterScope();
            return popables[index].Item;
        }
        set
        {
            using var _ = _syncObject.EnterScope();
            // Replacing an element creates a fresh entry, so its popped flag starts cleared.
            popables[index] = new Popable(value);
        }
    }

    #endregion

    /// <summary>   Peeks all items. </summary>
    /// <returns>   A list of items. </returns>
    public List<T> Peek()
    {
        return Peek(_ => true);
    }

    /// <summary>   Peeks items matching the specified condition. </summary>
    /// <param name="condition">    The condition. </param>
    /// <returns>   A list of items. </returns>
    public List<T> Peek(System.Func<T, bool> condition)
    {
        using var _ = _syncObject.EnterScope();
        return GetUnpopped(condition).Select(p => p.Item).ToList();
    }

    /// <summary>   Pops a single item. </summary>
    /// <param name="item"> The item. </param>
    /// <returns>   True if succeeded, false if it fails. </returns>
    public bool Pop(T item)
    {
        using var _ = _syncObject.EnterScope();
        var success = false;
        var popable = GetPopable(item);

        if (popable != null)
        {
            // Returns false when the entry was already popped; with duplicates only the first
            // equal entry is checked, so a later unpopped copy is not reached here.
            success = !popable.IsPopped;
            popable.IsPopped = true;
        }

        return success;
    }

    /// <summary>   Pops all items. </summary>
    /// <returns>   A list of items. </returns>
    public List<T> Pop()
    {
        return Pop(_ => true);
    }

    /// <summary>   Pops items matching a condition. </summary>
    /// <param name="condition">    The condition. </param>
    /// <returns>   A list of items. </returns>
    public List<T> Pop(System.Func<T, bool> condition)
    {
        using var _ = _syncObject.EnterScope();
        // I use ToList to prevent  re-evaluation
        var unpopped = GetUnpopped(condition).ToList();

        // Selecting and marking happen under one lock, so two concurrent Pop calls never return
        // the same entry.
        MarkAsPopped(unpopped);
        return unpopped.Select(p => p.Item).ToList();
    }

    /// <summary>   Get all the items in the list. </summary>
    /// <returns>   A list of items. </returns>
    private IEnumerable<T> GetItems()
    {
        return GetItems(popables);
    }

    private static IEnumerable<T> GetItems(IEnumerable<Popable> popables)
    {
        return popables.Select(p => p.Item);
    }

    /// <summary>   Fetches the matching popable. </summary>
    /// <param name="item"> The item to search for. </param>
    /// <returns>   The popable, or null if not found. </returns>
    private Popable GetPopable(T item)
    {
        // Matches by Equals on the stored item, popped or not; the first match wins among
        // duplicates.
        return popables.FirstOrDefault(p =>
        {
            var t = p.Item;
            return t.Equals(item);
        });
    }

    /// <summary>   Marks all popable as popped. </summary>
    /// <param name="unpopped"> List of things to mark as popped. </param>
    private static void MarkAsPopped(IEnumerable<Popable> unpopped)
    {
        foreach (var p in unpopped)
        {
            p.IsPopped = true;
        }
    }

    /// <summary>   Gets items that haven't been popped. </summary>
    /// <param name="condition">    True to condition. </param>
    /// <returns>   The items. </returns>
    private IEnumerable<Popable> GetUnpopped(System.Func<T, bool> condition)
    {
        // Lazy; callers must materialise the result while still holding the lock.
        return popables.Where(p => !p.IsPopped && condition.Invoke(p.Item));
    }

    /// <summary>
    /// A reference type, so setting IsPopped on an entry found by a search updates the one stored
    /// in the list.
    /// </summary>
    private class Popable
    {
        public bool IsPopped;

        public readonly T Item;

        public Popable(T item)
        {
            IsPopped = false;
            Item = item;
        }
    }
}
