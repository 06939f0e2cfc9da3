namespace Torronix.ApciPlus.Architecture.ValueRecord;

/// <summary>
/// Fixed size array of value records that share one element type.
/// </summary>
public interface IArrayRecord : IValueRecord, IEquatable<IValueRecord>, ICloneable, IEnumerable<IValueRecord>
{
    /// <summary>
    /// Gets a description of the element type of this composite value record.
    /// </summary>
    IValueRecord ElementType { get; }

    /// <summary>
    /// Gets the number of elements in this <see cref="IArrayRecord"/>.
    /// </summary>
    int Size { get; }

    /// <summary>
    /// Gets the element at the specified index in this <see cref="IArrayRecord"/>.
    /// </summary>
    IValueRecord this[int index] { get; }

    /// <summary>
    /// Gets the element at the specified index in this <see cref="IArrayRecord"/>.
    /// </summary>
    /// <param name="index">The one-dimensional, zero-based index of the element to get</param>
    /// <returns>The value of the element at the specified index</returns>
    IValueRecord Element (int index);

    /// <summary>
    /// Gets a <see cref="PrimitiveArray"/> representation of this <see cref="IArrayRecord"/>
    /// </summary>
    PrimitiveArray AsPrimitiveArray { get; }

    /// <summary>
    /// Gets a parameter code for the X-axis
    /// </summary>
    string AxisParameterCode { get; }
}
