namespace ElvaRo.Core.ValueObjects.ValueAggregate;

using System.Collections.Generic;

/// <summary>
/// N-dimensional matrix.
/// </summary>
public interface IMatrixValue : IValue, IEquatable<IMatrixValue>
{
    /// <summary>
    /// List of matrices.
    /// </summary>
    IReadOnlyList<IValue> ValueList { get; }
}
