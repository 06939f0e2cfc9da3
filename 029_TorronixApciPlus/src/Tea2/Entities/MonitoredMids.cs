/*
 * Process-wide registry, per byte key, of the parameters being monitored and the latest start time
 * set for each key. The single instance is created lazily, and every public method takes the same
 * static lock, so calls from different threads run one at a time. Removing parameters never
 * touches the stored times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Torronix.ApciPlus.Tea2.Entities
{
    internal sealed class MonitoredMids
    {
        private static readonly Lock syncRoot = new Lock();
        private static volatile MonitoredMids instance;
        private Dictionary<byte, List<Tea2Parameter>> monitoredMids = new Dictionary<byte, List<Tea2Parameter>>();
        private Dictionary<byte, DateTime> mostRecentTime = new Dictionary<byte, DateTime>();

        public static MonitoredMids Instance
        {
            get
            {
                // The unlocked first check skips the lock once the instance exists, and volatile
                // makes the finished instance visible to other threads. The second check inside
                // the lock stops two threads from each creating one.
                if (instance == null)
                {
                    using (syncRoot.EnterScope())
                    {
                        if (instance == null) instance = new MonitoredMids();
                    }
                }
                return instance;
            }
        }

        public void AddMidToMonitor(byte mid, List<Tea2Parameter> parameters)
        {
            using (syncRoot.EnterScope())
            {
                List<Tea2Parameter> parametersToMonitor;
                if (monitoredMids.TryGetValue(mid, out parametersToMonitor))
                {
                    // Parameters are appended to an existing list without deduplication, so the
                    // same parameter can appear more than once.
                    parametersToMonitor.AddRange(parameters);
                    return;
                }
                // The caller's list is copied, so later changes to it do not alter what is
                // monitored.
                monitoredMids.Add(mid, new List<Tea2Parameter>(parameters));
            }
        }

        public void RemoveMidParameters(byte mid, List<Tea2Parameter> parameters)
        {
            using (syncRoot.EnterScope())
            {
                List<Tea2Parameter> parametersToMonitor;
                if (monitoredMids.TryGetValue(mid, out parametersToMonitor))
                {
                    foreach (var param in parameters)
                    {
                        // List.Remove drops only the first match, so a parameter added twice must
                        // be removed twice.
                        parametersToMonitor.Remove(param);
                    }

                    // The key is dropped when its list empties, so Contains then returns false for
                    // it.
                    if (monitoredMids[mid].Count == 0)
                    {
                        monitoredMids.Remove(mid);
                    }
                }
            }
        }

        public List<Tea2Parameter> ParametersToMonitor(byte mid)
        {
            using (syncRoot.EnterScope())
            {
                List<Tea2Parameter> parametersToMonitor;
                // Duplicates are removed and a new list is returned, so callers can use it outside
                // the lock. An unknown key gives an empty list.
                return monitoredMids.TryGetValue(mid, out parametersToMonitor) ? parametersToMonitor.Distinct().ToList() : new List<Tea2Parameter>();
            }
        }

        public bool Contains(byte mid)
        {
            using (syncRoot.EnterScope())
            {
                return monitoredMids.ContainsKey(mid);
            }
        }

        public void SetMostRecentStartTime(byte mid, DateTime startTime)
        {
            using (syncRoot.EnterScope())
            {
                mostRecentTime[mid] = startTime;
            }
        }

        public DateTime GetMostRecentStartTime(byte mid)
        {
            using (syncRoot.EnterScope())
            {
                // Throws KeyNotFoundException when no start time was ever set for this key.
                return mostRecentTime[mid];
            }
        }

   }
}
