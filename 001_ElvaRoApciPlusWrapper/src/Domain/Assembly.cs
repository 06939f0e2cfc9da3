/*
 * Pairs one assembly Partnumber with a list of hardware part numbers.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class Assembly : IAssembly
    {
        public string Partnumber { get; set; }
        public IReadOnlyList<string> HardwarePartnumbers { get; set; }
    }
}
