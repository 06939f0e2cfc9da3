using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Torronix.ApciPlus.Tea2.Entities
{
    /// <summary>
    /// Read-only, index-checked view over the components a subclass adds to the protected list.
    /// </summary>
    public abstract class ComponentCollection<T> : IEnumerable<T>
    {
        protected List<T> list = new List<T>();
        protected ComponentCollection()
        {
        }

        /// <summary>
        /// Accessor to the Component functionality.
        /// </summary>
        /// <param name="index">The index of the Component to access</param>
        /// <returns>The found Component</returns>
        /// <exception cref="System.IndexOutOfRangeException">(!!!)</exception>
        public T this[int index]
        {
            get
            {
                // Out-of-range indexes throw IndexOutOfRangeException rather than the
                // ArgumentOutOfRangeException the list itself would give.
                if (index >= 0 && index < list.Count)
                {
                    return list[index];
                }

                throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Gets the number of elements contained.
        /// </summary>
        /// <returns>Count of elements contained.</returns>
        public int Count
        {
            get { return list.Count; }
        }

        /// <summary>
        /// Stays null unless a subclass assigns it, so Exceptions can return null.
        /// </summary>
        protected List<Exception> exceptions;

        public List<Exception> Exceptions => exceptions;

        #region IEnumerable<Component> Members

        /// <summary>
        /// Enumerates the live list, so adding during enumeration makes the enumerator throw.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
