/*
 * Wraps one member of a bit field as a record. It copies the identity and bit position from the
 * member description and adds a primitive value record that reads its bits from the bit field's
 * shared DataStorage. Scalar members become a ScalarRecord whose range covers every value the bit
 * width can hold, and enum members become an EnumRecord. The typed accessors check the record kind
 * and throw on a mismatch.
 */
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Tea2.ValueRecord;

internal class BitFieldMemberRecord : IBitFieldMemberRecord
{
    public BitFieldMemberRecord(BitFieldMember member, DataStorage storage, bool isTableType)
    {
        Identifier = member.Identifier;
        Caption = member.Caption;
        StartBit = member.StartBit;
        Size = member.NoOfBits;
        // Bytes needed to hold the bits, rounded up: 1 to 8 bits give 1, 16 bits give 1 + 15/8 =
        // 2, and 17 bits give 3.
        byte physicalSize = (byte) ( 1 + ((member.NoOfBits-1) / 8) );
        if (member is BitFieldScalarMember scalarBitFieldMember)
        {
            // Scalar members carry no physical unit, so a placeholder dimension and unit captioned
            // N/A are created.
            var physicalDimension = new PhysicalDimension("0", new TextPropertyValue("N/A"), isApcidbQuantity: true);
            var unit = new Unit("0", new TextPropertyValue("N/A"), physicalDimension, isTea2: true);
            // Full unsigned range of the width; for example, 5 bits give 2^5 - 1 = 31.
            double maxValue = Math.Pow(2, member.NoOfBits) - 1;
            ValueRecord = new ScalarRecord(0d,maxValue, physicalSize, unit, 0, storage, (int)member.StartBit, (int)member.NoOfBits, isTableType);
            return;
        }
        // Members of any other kind leave ValueRecord unset.
        if (member is BitFieldEnumMember enumBitFieldMember)
        {
            ValueRecord = new EnumRecord(physicalSize, enumBitFieldMember.EnumCaption, enumBitFieldMember.EnumValues.ToList(), enumBitFieldMember.EnumCode, storage,
                (int)enumBitFieldMember.StartBit, (int)enumBitFieldMember.NoOfBits, isTableType);
        }
    }

    /// <summary>
    /// Copies the identity and clones the value record onto the given parent storage, so the copy
    /// reads its bits from the new parent and not from the source's storage.
    /// </summary>
    public BitFieldMemberRecord(BitFieldMemberRecord other, DataStorage parentStorage)
    {
        Identifier = other.Identifier;
        Caption = other.Caption;
        StartBit = other.StartBit;
        Size = other.Size;
        ValueRecord = other.ValueRecord.Clone(parentStorage);
    }

    IPrimitiveRecord IBitFieldMemberRecord.ValueRecord => PrimitiveRecord;

    /// <summary>
    /// Throws unless the value record is primitive. The EnumRecord and ScalarRecord accessors build
    /// on this check and then check the kind.
    /// </summary>
    private IPrimitiveRecord PrimitiveRecord
    {
        get
        {
            if (ValueRecord.IsPrimitive)
                return (ValueRecord as IPrimitiveRecord)!;
            throw new InvalidOperationException("Not a primitive record.");
        }
    }

    public IEnumRecord EnumRecord
    {
        get
        {
            if (PrimitiveRecord.IsEnum)
                return (PrimitiveRecord as IEnumRecord)!;
            throw new InvalidOperationException("Not an enum record.");
        }
    }

    public IScalarRecord ScalarRecord
    {
        get
        {
            if (PrimitiveRecord.IsScalar)
                return (PrimitiveRecord as IScalarRecord)!;
            throw new InvalidOperationException("Not a scalar record.");
        }
    }

    internal IBitFieldMemberable ValueRecord { get; set; }

    /// <summary>
    /// The hash uses Identifier only, which fits Equals because equal records must have equal
    /// Identifiers.
    /// </summary>
    public override int GetHashCode() => Identifier.GetHashCode();

    public override bool Equals(object? obj) => Equals(obj as BitFieldMemberRecord);
    public bool Equals(BitFieldMemberRecord other) => Identifier.Equals(other.Identifier) && ValueRecord.Equals(other.ValueRecord);

    public string Identifier { get; }
    public string Caption { get; }
    public int StartBit { get; }
    public int Size { get; }
}
