namespace ElvaRo.Core.ValueObjects.ValueAggregate;

using System.Collections.Generic;

/// <summary>
/// Structure value.
/// </summary>
public interface IStructValue : IValue, IEquatable<IStructValue>
{
    /// <summary>
    /// Value map.
    /// </summary>
    IReadOnlyDictionary<string, IValue> ValueMap { get; }
}
