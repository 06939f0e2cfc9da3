/*
 * An assembly part number and the hardware part numbers listed under it.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IAssembly
    {
        string Partnumber { get; }
        IReadOnlyList<string> HardwarePartnumbers { get; }
    }
}
