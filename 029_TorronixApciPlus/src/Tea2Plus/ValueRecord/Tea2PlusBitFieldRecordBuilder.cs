/*
 * Builds a bit field record one member at a time and keeps an enum builder for each member, so
 * callers can fill in each member's enumeration. Builders are held in the order the members were
 * added and are enumerated in that order. Removing a member also drops its builder, so the two
 * lists stay in step.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    internal sealed class Tea2PlusBitFieldRecordBuilder
        : IBitFieldRecordBuilder
    {
        private readonly List<IEnumRecordBuilder> builders;

        public Tea2PlusBitFieldRecordBuilder()
        {
            this.Record = new Tea2PlusBitFieldRecord();
            this.builders = new List<IEnumRecordBuilder>();
        }

        /// <summary>
        /// The record is created under the given parent; the default constructor creates one
        /// without a parent.
        /// </summary>
        public Tea2PlusBitFieldRecordBuilder(Tea2PlusValueRecord parent)
        {
            this.Record = new Tea2PlusBitFieldRecord(parent);
            this.builders = new List<IEnumRecordBuilder>();
        }

        public IEnumerator<IEnumRecordBuilder> GetEnumerator()
        {
            return this.builders.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int DataSize
        {
            get { return Record.Size; }
            set { Record.Size = value; }
        }

        /// <summary>
        /// The enum builder is created with this bit field as its parent, and its data type is
        /// picked from the bit width. For example, 12 bits gives uInt16.
        /// </summary>
        public IEnumRecordBuilder AddRecordAndEnumeration(string identifier, TextPropertyValue text, int startbit, int size)
        {
            var recordBuilder = new Tea2PlusEnumRecordBuilder(Record);
            recordBuilder.DataType = GetEnumType(size);

            // A duplicate identifier throws here, before the builder is stored, so the builder
            // list is not changed.
            Record.Add(identifier, text, startbit, size, recordBuilder.Record);
            this.builders.Add(recordBuilder);
            return recordBuilder;
        }

        private static PrimitiveDataType GetEnumType(int size)
        {
            // Widths up to 8 bits give uInt8, up to 16 give uInt16, up to 32 give uInt32, and
            // anything wider gives uInt64, which matches the widths that the record's GetValue
            // returns.
            if (size <= 8) { return PrimitiveDataType.uInt8; }
            if (size <= 16) { return PrimitiveDataType.uInt16; }
            if (size <= 32) { return PrimitiveDataType.uInt32; }
            return PrimitiveDataType.uInt64;
        }

        public void Remove(string name)
        {
            // The member's builder is dropped with it, so enumeration stays in step with the record.
            if (Record.Members.TryGetValue(name, out Tea2PlusEnumRecord member))
                builders.RemoveAll(b => b.Record == member);
            Record.Remove(name);
        }

        public void RemoveAll()
        {
            // The record and the builder list are both cleared, so no builders are left for
            // members that no longer exist.
            Record.RemoveAll();
            this.builders.Clear();
        }

        IValueRecord IValueRecordBuilder.Record { get { return Record; } }

        public Tea2PlusBitFieldRecord Record { get; }
    }
}
