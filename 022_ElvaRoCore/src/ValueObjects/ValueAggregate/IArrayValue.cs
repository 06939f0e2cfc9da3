namespace ElvaRo.Core.ValueObjects.ValueAggregate;

using System.Collections.Generic;

/// <summary>
/// 1D and 2D value matrix.
/// </summary>
public interface IArrayValue : IValue, IEquatable<IArrayValue>
{
    /// <summary>
    /// List of values.
    /// </summary>
    IReadOnlyList<IValue> ValueList { get; }
}
