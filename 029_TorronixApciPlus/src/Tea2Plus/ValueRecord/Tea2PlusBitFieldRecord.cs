/*
 * Stores a packed bit field and keeps its named members in insertion order, each holding a start
 * bit, a width and an enum record. Members read and write their values through the owning record,
 * which fetches the whole field as little-endian bytes, changes only that member's bits and writes
 * the bytes back. Each record reads its bytes either from its own storage or, when it is a
 * same-storage clone, from its slot in an array, found through GetArrayAndOffset. Change flags are
 * kept both on the record and on each member, and the two are kept in step. The record also
 * exports its definition and values to XML and reads values back from XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    internal sealed class Tea2PlusBitFieldRecord
        : Tea2PlusValueRecord, IBitFieldRecord
    {
        /// <summary>
        /// Walks the owning record's live member list by index, so members added or removed during
        /// a walk change what it yields.
        /// </summary>
        private class BitFieldRecordEnumerator : IEnumerator<IBitFieldMemberRecord>
        {
            private int current;

            private Tea2PlusBitFieldRecord bitfieldRecord;

            public BitFieldRecordEnumerator(Tea2PlusBitFieldRecord record)
            {
                // Starts at -1 so that MoveNext must be called before Current is valid.
                this.current = -1;
                this.bitfieldRecord = record;
            }

            public IBitFieldMemberRecord Current
            {
                get
                {
                    // Reading Current before the first MoveNext, or after MoveNext has returned
                    // false, throws.
                    if (this.current == -1 || this.current >= this.bitfieldRecord.members.Count)
                    {
                        throw new InvalidOperationException("Index out of range!");
                    }

                    return this.bitfieldRecord.members[this.current];
                }
            }

            public void Dispose()
            {
                this.bitfieldRecord = null;
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                // The index keeps growing on each call past the end, so Current stays invalid
                // until Reset.
                return ++this.current < this.bitfieldRecord.members.Count;
            }

            public void Reset()
            {
                this.current = -1;
            }
        }

        /// <summary>
        /// One named slice of the field: bits StartBit to StartBit + Size - 1, read through Record,
        /// which is an enum record.
        /// </summary>
        internal class Element : IBitFieldMemberRecord
        {
            public Tea2PlusEnumRecord Record;
            /// <summary>
            /// Set by SetValue and by the record's change methods, and read by
            /// IsValueChangedForRecord and CheckResetValueChanged.
            /// </summary>
            public bool IsChanged = false;
            public TextPropertyValue caption;

            /// <summary>
            /// Compares the name, the bit position, the width and the enum record's value equality;
            /// DefinitionEquals below compares the enum record's definition instead.
            /// </summary>
            public bool Equals(Tea2PlusBitFieldRecord.Element other)
            {
                return Identifier == other.Identifier
                    && StartBit == other.StartBit
                    && Size == other.Size
                    && Record.Equals(other.Record);
            }

            public bool DefinitionEquals(Tea2PlusBitFieldRecord.Element other)
            {
                return Identifier.Equals(other.Identifier)
                    && StartBit == other.StartBit
                    && Size == other.Size
                    && Record.DefinitionEquals(other.Record);
            }

            /// <summary>
            /// The enum record is re-created under the new parent through CloneInBitField, while
            /// the caption object is shared between the old and the new element.
            /// </summary>
            public Tea2PlusBitFieldRecord.Element Clone(Tea2PlusBitFieldRecord parentRecord)
            {
                return new Tea2PlusBitFieldRecord.Element
                    {
                        Identifier = Identifier,
                        Record = this.Record.CloneInBitField(parentRecord),
                        Size = Size,
                        StartBit = StartBit,
                        caption = this.caption
                    };
            }

            /// <summary>
            /// Keeps the enum record tied to the same storage; the caption object is again shared.
            /// </summary>
            public Tea2PlusBitFieldRecord.Element CloneWithSameStorage()
            {
                return new Tea2PlusBitFieldRecord.Element
                {
                    Identifier = Identifier,
                    Record = (Tea2PlusEnumRecord)this.Record.CloneWithSameStorage(),
                    Size = Size,
                    StartBit = StartBit,
                    caption = this.caption
                };
            }

            public override bool Equals(object obj)
            {
                var other = obj as Tea2PlusBitFieldRecord.Element;
                return other != null && Equals(other);
            }

            public override int GetHashCode()
            {
                // Mixes the same four parts that Equals compares, so equal elements get equal
                // hashes.
                return Identifier.GetHashCode() ^ StartBit ^ Size ^ Record.GetHashCode();
            }

            public IPrimitiveRecord ValueRecord { get { return this.Record; } }

            /// <summary>
            /// Bit field members are always enum records, so asking for a scalar record always
            /// throws.
            /// </summary>
            public IScalarRecord ScalarRecord
            {
                get { throw new InvalidOperationException("Not a scalar record."); }
            }

            IEnumRecord IBitFieldMemberRecord.EnumRecord { get { return this.Record; } }

            public Tea2PlusEnumRecord EnumRecord { get { return this.Record; } }
            public string Identifier { get; internal set; }
            public string Caption { get { return this.caption.ToString(); } }
            public int StartBit { get; internal set; }
            public int Size { get; internal set; }
        }

        /// <summary>
        /// The order matters: Equals, DefinitionEquals and ImportValueItem pair members up by
        /// index, not by name.
        /// </summary>
        private List<Element> members = new List<Element>();

        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusBitFieldRecord)));

        public Tea2PlusBitFieldRecord()
        {
        }

        public Tea2PlusBitFieldRecord(Tea2PlusValueRecord parent)
            : base(parent)
        {
        }

        public override Tea2PlusParameter Parameter
        {
            get
            {
                return parameter;
            }
            // The parameter can be set only once. After the first non-null value, later
            // assignments are ignored.
            set
            {
                if (this.Parameter == null)
                {
                    this.parameter = value;
                    foreach (var member in this.members)
                    {
                        // Each member's enum record is given the same parameter, so every member
                        // reports against the owning parameter.
                        member.EnumRecord.Parameter = value;
                    }
                }
            }
        }

        public override Torronix.ApciPlus.Architecture.ValueRecord.RecordType RecordType
        {
            get { return Torronix.ApciPlus.Architecture.ValueRecord.RecordType.BitField; }
        }

        public override bool IsBitField
        {
            get { return true; }
        }

        internal override int NaturalPackingSize
        {
            get { return DataSize; }
        }

        #region IValueRecord Members

        /// <summary>
        /// Members are compared in order, so the same members added in a different order are not
        /// treated as equal.
        /// </summary>
        public override bool DefinitionEquals(IValueRecord other)
        {
            var otherBitField = other as Tea2PlusBitFieldRecord;
            if (otherBitField == null) { return false; }

            if (Size != otherBitField.Size) { return false; }

            if (this.members.Count != otherBitField.members.Count) { return false; }
            for (int i = 0; i < this.members.Count; ++i)
            {
                if (!this.members[i].DefinitionEquals(otherBitField.members[i])) { return false; }
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            var other = obj as IValueRecord;
            return other != null && Equals(other);
        }

        public override bool Equals(IValueRecord other)
        {
            var otherBitField = other as Tea2PlusBitFieldRecord;
            if (otherBitField == null) { return false; }

            if (Size != otherBitField.Size) { return false; }

            if (this.members.Count != otherBitField.members.Count) { return false; }
            for (int i = 0; i < this.members.Count; ++i)
            {
                if (!this.members[i].Equals(otherBitField.members[i])) { return false; }
            }

            return true;
        }

        public IEnumerator<IBitFieldMemberRecord> GetEnumerator()
        {
            return new BitFieldRecordEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Combines Size with every element hash. Because XOR ignores order, records that Equals
        /// tells apart by member order still hash alike, which does not break the hash rules.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = Size;
            foreach (Element element in this.members)
            {
                hash ^= element.GetHashCode();
            }

            return hash;
        }

        internal override Tea2PlusValueRecord Clone(Tea2PlusValueRecord rootRecord)
        {
            // While CloneStorage runs, the clone still points at this record's member list and has
            // clonedRecord cleared. The list is replaced right after, so later changes to the
            // clone's members never reach the original.
            Tea2PlusBitFieldRecord rootClone = new Tea2PlusBitFieldRecord
            {
                built = this.built,
                Size = Size,
                members = this.members,
                clonedRecord = null,
            };

            rootClone.CloneStorage(this, rootRecord);
            rootClone.members = new List<Element>();
            foreach (Element member in this.members)
            {
                // Each element's enum record is re-parented onto the clone. The parameter is not
                // copied here, unlike in CloneWithSameStorage.
                rootClone.members.Add(member.Clone(rootClone));
            }

            return rootClone;
        }

        internal override object CloneWithSameStorage()
        {
            var clone = new Tea2PlusBitFieldRecord
            {
                storage = this.storage,
                built = this.built,
                Size = Size
            };

            // Always points at the first record in a chain of clones. A clone of a clone therefore
            // reads and writes through the same root record and array slot as the first clone.
            clone.clonedRecord = this.clonedRecord ?? this;

            foreach (Element member in this.members)
            {
                clone.members.Add(member.Clone(clone));
            }

            // Set on the field directly, skipping the set-once rule of the Parameter setter.
            clone.parameter = this.parameter;

            return clone;
        }

        public override int DataSize
        {
            get { return Size; }
        }

        #endregion

        #region IBitFieldRecord Members

        public int Size { get; internal set; }

        /// <summary>
        /// Builds a new, sorted snapshot on each call, keyed by identifier, so changes to the
        /// dictionary do not reach the record. Add rejects duplicate names, which keeps
        /// SortedList.Add from throwing here.
        /// </summary>
        IDictionary<string, IBitFieldMemberRecord> IBitFieldRecord.Members
        {
            get
            {
                var result = new SortedList<string, IBitFieldMemberRecord>();
                for (int i = 0; i < this.members.Count; ++i)
                {
                    result.Add(this.members[i].Identifier, this.members[i]);
                }

                return result;
            }
        }

        public IDictionary<string, Tea2PlusEnumRecord> Members
        {
            get
            {
                var result = new SortedList<string, Tea2PlusEnumRecord>();
                for (int i = 0; i < this.members.Count; ++i)
                {
                    result.Add(this.members[i].Identifier, this.members[i].Record);
                }

                return result;
            }
        }


        IBitFieldMemberRecord IBitFieldRecord.this[string identifier] { get { return this[identifier]; } }

        /// <summary>
        /// Throws ArgumentException for an unknown name, whereas Find returns null.
        /// </summary>
        public Element this[string identifier]
        {
            get
            {
                Element result = Find(identifier);
                if (result == null)
                {
                    throw new ArgumentException(string.Format("Member {0} does not exist in bitfield!", identifier));
                }

                return result;
            }
        }

        private Element Find(string identifier)
        {
            // Matching is by exact string equality and is case-sensitive. Add keeps names unique,
            // so SingleOrDefault finds at most one.
            return this.members.SingleOrDefault(member => member.Identifier.Equals(identifier));
        }

        /// <summary>
        /// Only a duplicate name is rejected. Overlapping bit ranges, or ranges beyond Size, are
        /// accepted as given.
        /// </summary>
        public void Add(string identifier, TextPropertyValue text, int startbit, int size, Tea2PlusEnumRecord member)
        {
            if (Find(identifier) != null) { throw new ArgumentException("Member already exists!"); }
            Element element = new Element
                {
                    Identifier = identifier,
                    caption = text,
                    StartBit = startbit,
                    Size = size,
                    Record = member
                };
            this.members.Add(element);
        }

        /// <summary>
        /// Removing an unknown name does nothing.
        /// </summary>
        public void Remove(string identifier)
        {
            Element member = Find(identifier);
            if (member != null)
            {
                this.members.Remove(member);
            }
        }

        public void RemoveAll()
        {
            this.members.Clear();
        }

        #endregion

        #region ChangedValue

        /// <summary>
        /// A same-storage clone has no storage of its own, so it asks the storage about its array
        /// slot instead.
        /// </summary>
        public override bool IsValueChanged
        {
            get
            {
                if (clonedRecord != null)
                {
                    Tea2PlusArrayRecord array = null;
                    int offset = GetArrayAndOffset(ref array);
                    return this.storage.IsRecordInArrayChanged(array, clonedRecord, offset);
                }
                else
                {
                    return base.IsValueChanged;
                }
            }
        }

        public override void ResetValueChanged()
        {
            if (clonedRecord != null)
            {
                Tea2PlusArrayRecord array = null;
                int offset = GetArrayAndOffset(ref array);
                this.storage.ResetRecordInArrayChanged(array, clonedRecord, offset, false);
            }
            else
            {
                base.ResetValueChanged();
            }

            // Clearing the record also clears every member flag, so IsValueChangedForRecord
            // reports false for all of them.
            foreach (Element member in this.members)
            {
                member.IsChanged = false;
            }
        }

        public override void SetValueChanged()
        {
            if (clonedRecord != null)
            {
                Tea2PlusArrayRecord array = null;
                int offset = GetArrayAndOffset(ref array);
                this.storage.ResetRecordInArrayChanged(array, clonedRecord, offset, true);
            }
            else
            {
                base.SetValueChanged();
            }

            // Flagging the record flags every member, not only the one that changed.
            foreach (Element member in this.members)
            {
                member.IsChanged = true;
            }
        }

        #endregion

        #region Get / Set Value

        /// <summary>
        /// Byte i lands at bits 8*i to 8*i+7. For example, {0x34, 0x12} gives 0x1234. This fits
        /// fields of up to eight bytes.
        /// </summary>
        private static ulong ToULongFromLittleEndian(byte[] data)
        {
            ulong result = 0;
            for (int i = 0; i < data.Length; i++)
            {
                result = result | ((ulong)data[i]) << (i * 8);
            }

            return result;
        }

        /// <summary>
        /// The reverse of ToULongFromLittleEndian. Bytes above size are dropped, so 0x1234 with a
        /// size of 1 gives {0x34}.
        /// </summary>
        private static byte[] ToBytesLittleEndian(int size, ulong value)
        {
            var result = new byte[size];
            for (int i = 0; i < size; ++i)
            {
                result[i] = (byte)((value >> (i * 8)) & 0xFF);
            }

            return result;
        }

        public ulong BitField
        {
            get
            {
                return ToULongFromLittleEndian(GetRawValueLE());
            }
        }

        /// <summary>
        /// Shifts the member's bits down to bit 0 and masks them to Size bits. For example, with
        /// raw 0xB4, StartBit 2 and Size 3: 0xB4 &gt;&gt; 2 is 0x2D, and masking with 0b111 leaves
        /// 5, returned as a byte.
        /// </summary>
        internal PrimitiveValue GetValue(Tea2PlusEnumRecord record)
        {
            ulong result = ToULongFromLittleEndian(GetRawValueLE());
            // Throws unless exactly one member holds this enum record, matched with ==.
            Element member = this.members.Single(_ => _.Record == record);

            result = result >> member.StartBit;

            ulong mask = ~(ulong.MaxValue << member.Size); // ie. 00001111 (size = 4)
            result = result & mask;
            // The returned width follows the same size steps as the builder's GetEnumType, so the
            // value fits the member's primitive type.
            if (member.Size <= 8)
            {
                return (byte)result;
            }
            else if (member.Size <= 16)
            {
                return (ushort)result;
            }
            else if (member.Size <= 32)
            {
                return (uint)result;
            }
            else
            {
                return result;
            }
        }

        internal void SetValue(Tea2PlusEnumRecord record, PrimitiveValue value)
        {
            // An unchanged value returns early, so the member's change flag is not set.
            if (record.Value.Equals(value)) { return; }

            var raw = GetRawValueLE();
            var oldValue = ToULongFromLittleEndian(raw);
            ulong newValue;
            switch (record.PrimitiveDataType)
            {
                case PrimitiveDataType.uInt8:
                    newValue = (byte)value;
                    break;
                case PrimitiveDataType.uInt16:
                    newValue = (ushort)value;
                    break;
                case PrimitiveDataType.uInt32:
                    newValue = (uint)value;
                    break;
                case PrimitiveDataType.uInt64:
                    newValue = (ulong)value;
                    break;
                default:
                    // Any type other than the four unsigned ones is reported through the log, and
                    // the field is left as it was.
                    Check.Assert(log, false, "Invalid bit field type.");
                    return;
            }

            Element member = this.members.Single(_ => _.Record == record);

            // The new value is cut to Size bits and moved into place, the old bits under the mask
            // are cleared, and the two are combined. For example, with old 0xB4, StartBit 2, Size
            // 3 and new value 2: 2 << 2 is 0x08, the mask is 0x1C, 0xB4 & ~0x1C is 0xA0, and 0xA0
            // | 0x08 is 0xA8. A value wider than Size, such as 9 in three bits, is cut to 1.
            ulong enumMask = ~(ulong.MaxValue << member.Size); // ie. 00001111 (size = 4)
            newValue &= enumMask;
            newValue <<= member.StartBit;
            enumMask <<= member.StartBit;
            oldValue &= ~enumMask;
            oldValue |= newValue;
            // The bytes are written back at the length they were read, so the field's byte size
            // does not change.
            SetRawValueLE(ToBytesLittleEndian(raw.Length, oldValue));

            // Only the member's flag is set here. The record-level flag is left alone.
            member.IsChanged = true;
        }

        /// <summary>
        /// A same-storage clone reads from the array slot of its root clonedRecord, while any other
        /// record reads its own bytes.
        /// </summary>
        private byte[] GetRawValueLE()
        {
            if (clonedRecord != null)
            {
                Tea2PlusArrayRecord array = null;
                int offset = GetArrayAndOffset(ref array);
                return this.storage.GetRawValueInArrayLE(array, clonedRecord, offset);
            }
            else
            {
                return this.storage.GetRawValueLE(this);
            }
        }

        private void SetRawValueLE(byte[] value)
        {
            if (clonedRecord != null)
            {
                Tea2PlusArrayRecord array = null;
                int offset = GetArrayAndOffset(ref array);
                this.storage.SetRawValueInArrayLE(array, clonedRecord, value, offset);
            }
            else
            {
                this.storage.SetRawValueLE(this, value);
            }
        }

        #endregion

        #region IsChanged methods

        internal bool IsValueChangedForRecord(Tea2PlusEnumRecord record)
        {
            return this.members.Single(_ => _.Record == record).IsChanged;
        }

        /// <summary>
        /// Setting a member flag marks the whole record, and through SetValueChanged every member
        /// too. Clearing one clears the record only once no member is still flagged.
        /// </summary>
        internal void ResetValueChangedForRecord(Tea2PlusEnumRecord record, bool changedValue)
        {
            this.members.Single(_ => _.Record == record).IsChanged = changedValue;
            if (changedValue)
            {
                SetValueChanged();
            }
            else
            {
                CheckResetValueChanged();
            }
        }

        private void CheckResetValueChanged()
        {
            foreach (Element element in this.members)
            {
                if (element.IsChanged == true) { return; }
            }

            ResetValueChanged();
        }

        #endregion

        #region XML

        /// <summary>
        /// Member identifiers are written with all spaces removed. Each member also lists its enum
        /// values, with their identifier and caption text.
        /// </summary>
        public override XElement ExportDefinitionItem(XmlDefinition.XmlVersion dataDefinitionVersion)
        {
            var appender = new NamespaceAppender(dataDefinitionVersion.Namespace);
            var xmlMembers = new XElement(appender.Get("BitFieldElements"));
            var xmlBitField = new XElement(appender.Get("BitField"),
                    new XAttribute(XmlDefinition.DataDef1_2.Attr.dataSize, DataSize),
                    xmlMembers);

            foreach (Element member in this.members)
            {
                var xmlMember = new XElement(appender.Get("BitFieldElement"),
                    new XElement(appender.Get("Identifier"), member.Identifier.Replace(" ", "")),
                    new XElement(appender.Get("CaptionRef"), member.caption.CaptionRef),
                    new XElement(appender.Get("Caption"), member.Caption),
                    new XAttribute(XmlDefinition.DataDef1_2.Attr.lengthInBits, member.Size),
                    new XAttribute(XmlDefinition.DataDef1_2.Attr.startBit, member.StartBit));

                foreach (var pair in member.Record.EnumIdentifierAndCaptions)
                {
                    xmlMember.Add(new XElement(appender.Get("EnumValue"),
                        new XAttribute(XmlDefinition.DataDef1_2.Attr.value, pair.Key.ToString()),
                        new XElement(appender.Get("Text"),
                            new XElement(appender.Get("Identifier"), pair.Value.Identifier),
                            new XElement(appender.Get("CaptionRef"), pair.Value.CaptionPropertyValue.CaptionRef),
                            new XElement(appender.Get("Caption"), pair.Value.Caption))));
                }

                xmlMembers.Add(xmlMember);
            }

            return xmlBitField;
        }

        public override IEnumerable<XElement> ExportGlobalObjectsFromRecord()
        {
            // Returns null, not an empty sequence, so callers must check for null.
            return null;
        }

        public override void ImportValueItem(XElement item)
        {
            if (!item.Name.Equals(XmlDefinition.Value.Elem.BitField))
            {
                throw new InvalidOperationException(string.Format("Tried to set BitFieldValue from {0}", item.Name.LocalName));
            }

            // XML elements are matched to members by position, so the order must match the order
            // of Add.
            XElement[] items = item.Elements(XmlDefinition.Value.Elem.BitFieldElement).ToArray();
            if (this.members.Count != items.Length)
            {
                throw new InvalidOperationException("Number of elements in bitfields are different");
            }

            for (int i = 0; i < this.members.Count; ++i)
            {
                // Reads the first EnumValue/Value child as a uint. The explicit XElement cast
                // throws if that child is missing or its text is not a number.
                this.members[i].Record.Value =
                    (uint)items[i].Element(XmlDefinition.Value.Elem.EnumValue).Element(XmlDefinition.Value.Elem.Value);
            }
        }

        public override XElement ExportValueItem()
        {
            return ExportValueItem(false);
        }

        /// <summary>
        /// Writes the same BitFieldElement → EnumValue → Value layout that ImportValueItem reads.
        /// The Name element it adds is not read back on import.
        /// </summary>
        public override XElement ExportValueItem(bool useDefaultCaptions)
        {
            var item = new XElement(XmlDefinition.Value.Elem.BitField);
            foreach (var member in this.members)
            {
                XElement name = new XElement(XmlDefinition.Value.Elem.Name,
                            new XElement(XmlDefinition.Value.Elem.Identifier, member.Identifier),
                            new XElement(XmlDefinition.Value.Elem.CaptionRef, member.caption.CaptionRef),
                            new XElement(XmlDefinition.Value.Elem.Caption, useDefaultCaptions ? member.caption.DefaultValue : member.Caption));

                XElement enumValue = new XElement(XmlDefinition.Value.Elem.EnumValue, new object[]{
                                    new XElement(XmlDefinition.Value.Elem.Value, member.Record.Value.ToString()),
                                    member.Record.CreateNameElement(useDefaultCaptions)
                                });
                item.Add(new XElement(XmlDefinition.Value.Elem.BitFieldElement, name, enumValue));
            }

            return item;
        }

        #endregion
    }
}
