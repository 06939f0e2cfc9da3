namespace ElvaRo.Core.ValueObjects.ValueAggregate;

/// <summary>
/// Value interface.
/// </summary>
public interface IValue : IEquatable<IValue>
{
    /// <summary>
    /// Type of the value.
    /// </summary>
    ValueType Type { get; }
}

/// <summary>
/// Value types.
/// </summary>
public enum ValueType : int
{
    /// <summary>
    /// Boolean value.
    /// </summary>
    Bool = 0,

    /// <summary>
    /// Enumeration.
    /// </summary>
    Enum = 1,

    /// <summary>
    /// String.
    /// </summary>
    String = 2,

    /// <summary>
    /// Binary large object (BLOB).
    /// </summary>
    Blob = 3,

    /// <summary>
    /// Bitfield.
    /// </summary>
    Bitfield = 4,

    /// <summary>
    /// Structure.
    /// </summary>
    Struct = 5,

    /// <summary>
    /// Array.
    /// </summary>
    Array = 6,

    /// <summary>
    /// Axis.
    /// </summary>
    Axis = 7,

    /// <summary>
    /// Matrix.
    /// </summary>
    Matrix = 8,

    /// <summary>
    /// Signed integer value with one byte (8 bits).
    /// </summary>
    SByte = 9,

    /// <summary>
    /// Unsigned integer value with one byte (8 bits).
    /// </summary>
    Byte = 10,

    /// <summary>
    /// Unsigned integer value with two bytes (16 bits).
    /// </summary>
    UShort = 11,

    /// <summary>
    /// Signed integer value with two bytes (16 bits).
    /// </summary>
    Short = 12,

    /// <summary>
    /// Unsigned integer value with four bytes (32 bits).
    /// </summary>
    UInteger = 13,

    /// <summary>
    /// Signed integer value with four bytes (32 bits).
    /// </summary>
    Integer = 14,

    /// <summary>
    /// Unsigned integer value with eight bytes (64 bits).
    /// </summary>
    ULong = 15,

    /// <summary>
    /// Signed integer value with eight bytes (64 bits).
    /// </summary>
    Long = 16,

    /// <summary>
    /// Float value (32 bits) - IEEE 754-1985.
    /// </summary>
    Float = 17,

    /// <summary>
    /// Double value (64 bits) - IEEE 754-1985.
    /// </summary>
    Double = 18,
}
