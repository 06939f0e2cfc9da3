/*
 * Contract for a bitfield value that exposes its entries as name-to-integer pairs.
 */
using System;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Value;

public interface IBitfieldValue : IValue, IEquatable<IBitfieldValue>
{
    public IReadOnlyDictionary<string, int> ValueMap { get; }
}
