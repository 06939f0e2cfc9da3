/*
 * Describes a cloneable ISO 15765 main software: its part number, string-keyed parameter and
 * routine bindings, and a list of security data levels.
 */
using System.Collections.Generic;
using ElvaRo.ApciPlus.Interfaces;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IMainSoftware : ICloneable<IMainSoftware>
{
    uint PartNumber { get; }

    IReadOnlyDictionary<string, IParameterBinding> Parameters { get; }

    IReadOnlyDictionary<string, IRoutineBinding> Routines { get; }

    IReadOnlyList<byte> SecurityDataLevels { get; }
}
