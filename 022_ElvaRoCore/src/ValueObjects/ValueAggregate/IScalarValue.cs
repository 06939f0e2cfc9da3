namespace ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// Scalar value with unit.
/// </summary>
/// <typeparam name="TValue">Format / C# type of the scalar.</typeparam>
public interface IScalarValue<TValue> : IValue, IEquatable<IScalarValue<TValue>> where TValue : struct, IComparable, IComparable<TValue>, IEquatable<TValue>, IFormattable
{
    /// <summary>
    /// Value.
    /// </summary>
    TValue Value { get; }

    /// <summary>
    /// Unit.
    /// </summary>
    string Unit { get; }
}
