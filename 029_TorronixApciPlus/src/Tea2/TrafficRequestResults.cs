/*
 * Summarises per-MID message counts as a BusQuiet flag, true when every count is zero, plus a map
 * from MID index to each nonzero count.
 */
using System.Linq;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Tea2
{
    public class TrafficRequestResults : ITrafficRequestResults
    {
        public TrafficRequestResults(uint[] nrOfMessages)
        {
            BusQuiet = nrOfMessages.All(message => message == 0);
            MidsWithMessageCount = new Dictionary<int, uint>();
            // Reads only indexes 0 to 254, so the array needs at least 255 entries. For example,
            // counts {0, 4, 0, ...} give BusQuiet false and {1: 4}.
            for (int i = 0; i < 0xFF; i++)
            {
                if (nrOfMessages[i] != 0)
                {
                    MidsWithMessageCount.Add(i, nrOfMessages[i]);
                }
            }
        }
        public bool BusQuiet { get; }
        public Dictionary<int, uint> MidsWithMessageCount { get; }
    }
}
