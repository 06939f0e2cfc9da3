/*
 * Links an assembly part number to the hardware part numbers it lists.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IAssembly
{
    uint PartNumber { get; }

    IReadOnlyList<uint> HardwarePartNumbers { get; }
}
