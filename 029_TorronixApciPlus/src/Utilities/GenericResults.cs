/*
 * Base class that exposes a list of results as a read-only sequence, with Count, an indexer and
 * enumeration all passed to the wrapped list. A null list becomes an empty one. Two results are
 * equal when their elements match in order, and the hash is the element count.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Utilities
{
    public abstract class GenericResults<TElementType> : IEnumerable<TElementType>
    {
        protected IList<TElementType> list;

        protected GenericResults(IList<TElementType> results)
        {
            list = results;
            // This guard keeps list non-null, so Count, the indexer and enumeration work even when
            // null was passed.
            if (results == null)
                list = new List<TElementType>();
        }
        public int Count { get { return list.Count; } }
        public IEnumerator<TElementType> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public TElementType this[int index]
        {
            get
            {
                return list[index];
            }
        }

        /// <summary>
        /// Any subclass with the same element type passes the cast, so results of two different
        /// derived classes with matching elements compare equal; other objects give false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as GenericResults<TElementType>);
        }

        public bool Equals(GenericResults<TElementType> other)
        {
            if (other is null)
                return false;

            // Elements are compared in order with the element type's default equality comparer.
            return list.SequenceEqual(other.list);
        }

        public override int GetHashCode()
        {
            // Using the count keeps the hash consistent with Equals, since equal sequences always
            // have the same length.
            return list.Count();
        }

    }
}
