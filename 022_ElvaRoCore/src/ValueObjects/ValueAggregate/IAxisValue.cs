namespace ElvaRo.Core.ValueObjects.ValueAggregate;

using System.Collections.Generic;

/// <summary>
/// Axis value matrix.
/// </summary>
public interface IAxisValue : IValue, IEquatable<IAxisValue>
{
    /// <summary>
    /// List of values.
    /// </summary>
    IReadOnlyList<IValue> ValueList { get; }
}
