/*
 * Result type for a periodic data read that holds no data and adds no members.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Tea2Plus.Results
{
    public class ReadPeriodicDataResult : IReadPeriodicDataResult
    {
        public ReadPeriodicDataResult()
        {
        }
    }
}
