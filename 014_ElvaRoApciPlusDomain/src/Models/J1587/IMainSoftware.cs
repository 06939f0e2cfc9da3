/*
 * Describes a cloneable J1587 main software by its part number, byte order and flags. It holds
 * lists of parameter bindings grouped by a byte key.
 */
using System.Collections.Generic;
using ElvaRo.ApciPlus.Interfaces;

namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IMainSoftware : ICloneable<IMainSoftware>
{
    uint PartNumber { get; }

    byte ByteOrder { get; }

    byte Flags { get; }

    IReadOnlyDictionary<byte, IReadOnlyList<IMidParameterBinding>> MidParameterBindings { get; }
}
