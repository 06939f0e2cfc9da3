/*
 * Wraps one bit-field member as a struct member with an identifier, a caption and an optional
 * value record. A scalar member gets a ScalarRecord that reads and writes its bit range in a
 * DataStorage. The copy constructor rebinds that record to a parent's storage, so a copied
 * struct's members work on the copy's bytes.
 */
namespace Torronix.ApciPlus.Tea2.ValueRecord
{
    using System;
    using Torronix.ApciPlus.Architecture.ValueRecord;
    using Torronix.ApciPlus.Tea2.DataSource;
    using Torronix.ApciPlus.Utilities;

    internal class StructMemberRecord : IStructMemberRecord
    {
        public StructMemberRecord(BitFieldMember member, DataStorage storage, bool isTableType)
        {
            this.Identifier = member.Identifier;
            this.Caption = member.Caption;

            // Only scalar members get a value record. For any other member, ValueRecord stays
            // null.
            if (member is BitFieldScalarMember)
            {
                var physicalDimension = new PhysicalDimension("0", new Tea2Plus.ValueRecord.TextPropertyValue("N/A"), true);
                var unit = new Unit("0", new Tea2Plus.ValueRecord.TextPropertyValue("N/A"), physicalDimension, true);
                // The byte width is the bit count rounded up to whole bytes. For 12 bits it is 1 +
                // 11/8 = 2 and max is 2^12 - 1 = 4095; for 8 bits it is 1 and max is 255.
                byte dataSize = (byte)(1 + ((member.NoOfBits - 1) / 8));
                double max = Math.Pow(2, member.NoOfBits) - 1;
                this.ValueRecord = new ScalarRecord(0, max, dataSize, unit, 0, storage, (int)member.StartBit, (int)member.NoOfBits, isTableType);
            }
        }

        public StructMemberRecord(StructMemberRecord other, DataStorage parentStorage)
        {
            this.Identifier = other.Identifier;
            this.Caption = other.Caption;
            // A null value record stays null; otherwise it is cloned onto the parent's storage.
            this.ValueRecord = other.ValueRecord?.Clone(parentStorage);
        }

        IValueRecord IStructMemberRecord.ValueRecord => this.ValueRecord;

        internal IBitFieldMemberable ValueRecord { get; set; }

        public override int GetHashCode()
        {
            return this.Identifier.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as StructMemberRecord);
        }

        public bool Equals(StructMemberRecord other)
        {
            return other != null && this.Identifier.Equals(other.Identifier) && this.ValueRecord.Equals(other.ValueRecord);
        }

        /// <inheritdoc />
        public string Identifier { get; }

        /// <inheritdoc />
        public string Caption { get; }
    }
}
