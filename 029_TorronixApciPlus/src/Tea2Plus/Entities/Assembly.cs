/*
 * Pairs an assembly part number with its hardware part numbers. The copy constructor reuses the
 * other instance's sequence reference rather than copying its items.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public class Assembly
    {
        public Assembly(string partnumber, IEnumerable<string> hardwarePartnumbers)
        {
            Partnumber = partnumber;
            HardwarePartnumbers = hardwarePartnumbers;
        }

        public Assembly(Assembly other) : this(other.Partnumber, other.HardwarePartnumbers)
        {
        }

        public string Partnumber { get; }

        public IEnumerable<string> HardwarePartnumbers { get; }
    }
}
