/*
 * Describes a J1587 enum by a ushort global id with byte-keyed values.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IEnum
{
    ushort GlobalId { get; }

    IReadOnlyDictionary<byte, IEnumValue> EnumValues { get; }
}
