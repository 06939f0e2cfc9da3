/*
 * Builds a struct value record one named member at a time. Each Add...Member call creates a child
 * builder of the matching kind and passes it this struct's record as its parent. It then enters
 * the child's record into the struct under the given name and keeps the child builder for
 * enumeration. The record's members and the builder list change together on add, remove and clear,
 * so enumeration yields the current members' builders in the order they were added. Nested structs
 * are built through AddStructMember, which returns another builder of this kind.
 */
using System.Collections;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    internal sealed class Tea2PlusStructRecordBuilder: IStructRecordBuilder, IValueRecordBuilder, IEnumerable<IValueRecordBuilder>, IEnumerable
    {
        /// <summary>
        /// Used for a struct with no parent record, such as the outermost one.
        /// </summary>
        public Tea2PlusStructRecordBuilder()
        {
            Record = new Tea2PlusStructRecord();
            builders = new List<IValueRecordBuilder>();
        }
        /// <summary>
        /// Used by AddStructMember, which passes the enclosing struct's record as the parent of the
        /// nested one.
        /// </summary>
        public Tea2PlusStructRecordBuilder(Tea2PlusValueRecord parent)
        {
            Record = new Tea2PlusStructRecord(parent);
            builders = new List<IValueRecordBuilder>();
        }
        public IScalarRecordBuilder AddScalarMember(string name, TextPropertyValue text)
        {
            // The new child builder gets this struct's record, cast to the common record type, as
            // its parent.
            Tea2PlusScalarRecordBuilder result = new Tea2PlusScalarRecordBuilder((Tea2PlusValueRecord)Record);
            AddMember(name, text, result);
            return result;
        }
        public IEnumRecordBuilder AddEnumMember(string name, TextPropertyValue text)
        {
            Tea2PlusEnumRecordBuilder result = new Tea2PlusEnumRecordBuilder((Tea2PlusValueRecord)Record);
            AddMember(name, text, result);
            return result;
        }
        public IStringRecordBuilder AddStringMember(string name, TextPropertyValue text)
        {
            Tea2PlusStringRecordBuilder result = new Tea2PlusStringRecordBuilder((Tea2PlusValueRecord)Record);
            AddMember(name, text, result);
            return result;
        }
        public IBitFieldRecordBuilder AddBitFieldMember(string name, TextPropertyValue text)
        {
            Tea2PlusBitFieldRecordBuilder result = new Tea2PlusBitFieldRecordBuilder((Tea2PlusValueRecord)Record);
            AddMember(name, text, result);
            return result;
        }
        public IStructRecordBuilder AddStructMember(string name, TextPropertyValue text)
        {
            Tea2PlusStructRecordBuilder result = new Tea2PlusStructRecordBuilder((Tea2PlusValueRecord)Record);
            AddMember(name, text, result);
            return result;
        }
        public IArrayRecordBuilder AddArrayMember(string name, TextPropertyValue text)
        {
            Tea2PlusArrayRecordBuilder result = new Tea2PlusArrayRecordBuilder((Tea2PlusValueRecord)Record);
            AddMember(name, text, result);
            return result;
        }
        public IBlobRecordBuilder AddBlobMember(string name, TextPropertyValue text)
        {
            Tea2PlusBlobRecordBuilder result = new Tea2PlusBlobRecordBuilder((Tea2PlusValueRecord)Record);
            AddMember(name, text, result);
            return result;
        }
        public IBoolRecordBuilder AddBooleanMember(string name, TextPropertyValue text)
        {
            Tea2PlusBoolRecordBuilder result = new Tea2PlusBoolRecordBuilder((Tea2PlusValueRecord)Record);
            AddMember(name, text, result);
            return result;
        }
        private void AddMember(string name, TextPropertyValue text, IValueRecordBuilder result)
        {
            // The member is entered into the record before its builder is stored, so if Record.Add
            // throws, the builder list stays unchanged.
            Record.Add(name, text, result.Record as Tea2PlusValueRecord);
            builders.Add(result);
        }
        public void Remove(TextPropertyValue name)
        {
            // The member's builder is dropped with it, so enumeration stays in step with the record.
            if (Record.Members.TryGetValue(name, out StructMemberRecord member))
                builders.RemoveAll(b => b.Record == member.ValueRecord);
            // The record entry is removed only after the builder lookup above, because that lookup
            // needs the member to still be present.
            Record.Remove(name);
        }
        public void RemoveAll()
        {
            Record.RemoveAll();
            // Clearing both collections keeps enumeration empty once the record has no members.
            builders.Clear();
        }

        public IEnumerator<IValueRecordBuilder> GetEnumerator()
        {
            return builders.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return builders.GetEnumerator();
        }
    
        /// <summary>
        /// The explicit interface member returns the same struct record as the typed property below
        /// it.
        /// </summary>
        IValueRecord IValueRecordBuilder.Record => Record;

        public Tea2PlusStructRecord Record { get; }
        private readonly List<IValueRecordBuilder> builders;
    }
}
