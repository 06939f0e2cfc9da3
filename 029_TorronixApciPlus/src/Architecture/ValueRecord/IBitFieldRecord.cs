namespace Torronix.ApciPlus.Architecture.ValueRecord;

/// <summary>
/// A single named field inside a bit field; StartBit and Size locate it, for example StartBit 4 and
/// Size 3 cover bits 4 to 6.
/// </summary>
public interface IBitFieldMemberRecord
{
    /// <summary>
    /// Gets the value of the field
    /// </summary>
    IPrimitiveRecord ValueRecord { get; }

    /// <summary>
    /// Gets the enum of the field
    /// </summary>
    public IEnumRecord EnumRecord { get; }

    /// <summary>
    /// Gets the scalar of the field
    /// </summary>
    IScalarRecord ScalarRecord { get; }

    /// <summary>
    /// Gets the identifier
    /// </summary>
    string Identifier { get; }

    /// <summary>
    /// Gets the caption of the field
    /// </summary>
    string Caption { get; }

    /// <summary>
    /// Gets the bit number where the enumeration starts in the composite value
    /// </summary>
    int StartBit { get; }

    /// <summary>
    /// Gets the size, in bits, of the enumeration
    /// </summary>
    int Size { get; }
}

/// <summary>
/// A value made of named bit ranges; Members keys each field by its identifier.
/// </summary>
public interface IBitFieldRecord : IValueRecord, IEquatable<IValueRecord>, ICloneable, IEnumerable<IBitFieldMemberRecord>
{
    /// <summary>
    /// Gets the members of this BitfieldRecord instance.
    /// </summary>
    IDictionary<string, IBitFieldMemberRecord> Members { get; }

    /// <summary>
    /// Gets the member with the specified name.
    /// </summary>
    /// <param name="name">The name of the member.</param>
    /// <returns>The member with the specified name.</returns>
    IBitFieldMemberRecord this[string name] { get; }

    /// <summary>
    /// Gets the value of the entire bitfield, this will be the sum of all members value, respective of its position in the bitfield
    /// </summary>
    ulong BitField { get; }

    /// <summary>
    /// Gets the size of the bitfield
    /// </summary>
    int Size { get; }
}
