namespace Torronix.ApciPlus.Architecture.ValueRecord;

public interface IAxisRecord : IValueRecord, IEquatable<IValueRecord>, ICloneable, IEnumerable<IScalarRecord>
{
    /// <summary>
    /// Gets a description of the element type of this axis record.
    /// </summary>
    IScalarRecord ElementType { get; }

    /// <summary>
    /// Gets the number of elements in this <see cref="IAxisRecord"/>.
    /// </summary>
    int Size { get; }

    /// <summary>
    /// Gets the element at the specified index in this <see cref="IAxisRecord"/>.
    /// </summary>
    IScalarRecord this[int index] { get; }

    /// <summary>
    /// Gets the element at the specified index in this <see cref="IAxisRecord"/>.
    /// </summary>
    /// <param name="index">The one-dimensional, zero-based index of the element to get</param>
    /// <returns>The value of the element at the specified index</returns>
    IScalarRecord Element(int index);

    /// <summary>
    /// Gets a <see cref="PrimitiveArray"/> representation of this <see cref="IAxisRecord"/>
    /// </summary>
    PrimitiveArray AsPrimitiveArray { get; }

    /// <summary>
    /// Gets the type of axis
    /// </summary>
    AxisType Axis { get;  }
}
