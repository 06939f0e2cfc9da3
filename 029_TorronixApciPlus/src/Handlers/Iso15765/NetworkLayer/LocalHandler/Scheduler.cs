/*
 * Picks the next participant that wants execution time from a dictionary it shares with its owner.
 * GetObject takes a fresh snapshot of the values on each call and scans them from the stored
 * index. The active counter is changed only by SignUp and SignOff and is not tied to the scan.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    /// <summary>
    /// Round-robin over the shared dictionary: the search starts after the element served last so
    /// it moves behind the others.
    /// </summary>
    internal class Scheduler<Element> : IScheduler where Element : class, IKeyable, ISchedulable
    {
        private readonly ConcurrentDictionary<object, Element> m_queue;
        /// <summary>
        /// Reported through HasActiveElements; SignUp and SignOff change it without bounds checks.
        /// </summary>
        private int m_numberOfActiveElements;
        private int m_nextIndex;

        public Scheduler(ConcurrentDictionary<object, Element> queue)
        {
            m_queue = queue;
        }

        public bool HasActiveElements()
        {
            return m_numberOfActiveElements > 0;
        }

        public void SignUp()
        {
            m_numberOfActiveElements++;
        }

        public void SignOff()
        {
            m_numberOfActiveElements--;
        }

        public Element? GetObject()
        {
            ReadOnlyCollection<Element> readOnly =
                new(m_queue.Values.ToList());

            for (int i = 0; i < readOnly.Count; i++)
            {
                // The modulo keeps the index in range after the dictionary shrinks or the stored
                // index passes the end. For example, with 3 elements and a stored index of 2, the
                // scan checks 2, 0 and then 1.
                int index = (m_nextIndex + i) % readOnly.Count;
                Element element = readOnly[index];
                if (element.Schedulee.WantsExecutionTime)
                {
                    m_nextIndex = index + 1;
                    return element;
                }
            }
            // An empty snapshot or no element wanting time gives null; with no elements the loop
            // never divides by a zero count.
            return default;
        }
    }
}
