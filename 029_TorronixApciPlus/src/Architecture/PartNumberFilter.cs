/*
 * Carries a list of part number strings as a component filter, created empty or seeded from a
 * sequence.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Architecture
{
    public class PartNumberFilter : IComponentFilter
    {
        public List<string> PartNumbers { get; } = new List<string>();

        public PartNumberFilter()
        {
        }

        public PartNumberFilter(IEnumerable<string> partNumbers)
        {
            PartNumbers.AddRange(partNumbers);
        }

        object System.ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Builds a new List from this one, so later edits to either filter's list don't reach the
        /// other.
        /// </summary>
        public PartNumberFilter Clone() => new PartNumberFilter(PartNumbers);
    }
}
