/*
 * Serializable pair of assembly and hardware part-number strings.
 */
using System;

namespace Torronix.ApciPlus.Data
{
    [Serializable]
    public class Assembly
    {
        public string AssemblyPartnumber { get; set; }
        public string HwPartnumber { get; set; }
    }
}
