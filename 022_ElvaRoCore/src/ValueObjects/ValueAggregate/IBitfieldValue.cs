namespace ElvaRo.Core.ValueObjects.ValueAggregate;

using System.Collections.Generic;

/// <summary>
/// Bitfield value.
/// </summary>
public interface IBitfieldValue : IValue, IEquatable<IBitfieldValue>
{
    /// <summary>
    /// Value-mask map (one bit per mask).
    /// </summary>
    public IReadOnlyDictionary<string, int> ValueMap { get; }
}
