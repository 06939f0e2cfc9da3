/*
 * A list of message filters in which every member takes the lock on the inner list's SyncRoot, so
 * callers can lock the same object to group several calls. Clone copies the list under that lock
 * into a new collection, but the filter objects themselves are shared. The enumerable constructor
 * copies the given sequence, so later changes to the source are not seen.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.Communication
{
    public class MessageFilterCollection : ICollection<IMessageFilter>
    {
        /// <summary>
        /// Never reassigned after construction, so SyncRoot stays the same object for the
        /// collection's lifetime.
        /// </summary>
        List<IMessageFilter> filters;

        public MessageFilterCollection()
        {
            filters = new List<IMessageFilter>();
        }

        public MessageFilterCollection(IEnumerable<IMessageFilter> filters)
        {
            this.filters = new List<IMessageFilter>(filters);
        }

        public MessageFilterCollection Clone()
        {
            lock (SyncRoot)
            {
                // The copy gets a list of its own and therefore a separate lock object.
                return new MessageFilterCollection(filters);
            }
        }

        #region ICollection<IMessageFilter> Members

        public void Add(IMessageFilter item)
        {
            lock (SyncRoot)
            {
                filters.Add(item);
            }
        }

        public void Clear()
        {
            lock (SyncRoot)
            {
                filters.Clear();
            }
        }

        public bool Contains(IMessageFilter item)
        {
            lock (SyncRoot)
            {
                return filters.Contains(item);
            }
        }

        public void CopyTo(IMessageFilter[] array, int arrayIndex)
        {
            lock (SyncRoot)
            {
                filters.CopyTo(array, arrayIndex);
            }
        }

        public int Count
        {
            get
            {
                lock (SyncRoot)
                {
                    return filters.Count;
                }
            }
        }

        public bool IsReadOnly
        {
            get
            {
                lock (SyncRoot)
                {
                    return false;
                }
            }
        }

        public bool Remove(IMessageFilter item)
        {
            lock (SyncRoot)
            {
                return filters.Remove(item);
            }
        }

        #endregion

        #region IEnumerable<IMessageFilter> Members

        public IEnumerator<IMessageFilter> GetEnumerator()
        {
            lock (SyncRoot)
            {
                return filters.GetEnumerator();
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock (SyncRoot)
            {
                return (filters as System.Collections.IEnumerable).GetEnumerator();
            }
        }

        public object SyncRoot
        {
            get
            {
                // This is the list's own SyncRoot, so locking it from outside blocks every member
                // of this collection until released.
                return (filters as System.Collections.ICollection).SyncRoot;
            }
        }

        #endregion
    }
}
