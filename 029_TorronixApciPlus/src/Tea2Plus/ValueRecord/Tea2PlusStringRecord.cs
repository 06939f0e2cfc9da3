/*
 * Models a bounded string value whose encoding is picked by PrimitiveDataType and whose capacity
 * is MaxBytes encoded bytes, not characters. Values pass through a byte-count check
 * (GetStringBytes), and IsValid also applies the optional InputValidation regular expression. The
 * record can be cloned either with its own storage (Clone plus CloneStorage) or sharing the
 * source's storage (CloneWithSameStorage). It also writes its definition and value to XML and
 * reads its value back from XML.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    /// <summary>
    /// This class represents a TEA 2.0+ string record.
    /// </summary>
    internal sealed class Tea2PlusStringRecord : Tea2PlusPrimitiveRecord, IStringRecord
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal Tea2PlusStringRecord() : base()
        {

        }

        /// <summary>
        /// Constructor with parent record
        /// </summary>
        /// <param name="parent"></param>
        internal Tea2PlusStringRecord(Tea2PlusValueRecord parent) : base(parent)
        {

        }

        /// <summary>
        /// Returns the primitive record type.
        /// </summary>
        public override PrimitiveRecordType PrimitiveRecordType
        {
            get
            {
                return PrimitiveRecordType.String;
            }
        }

        /// <summary>
        /// Returns that this record is a string.
        /// </summary>
        public override bool IsString
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the natural packing size in bytes of the string record.
        /// </summary>
        internal override int NaturalPackingSize
        {
            get
            {
                // Only the three string encodings are accepted; any other data type set on a
                // string record makes this getter throw.
                switch (this.PrimitiveDataType)
                {
                    case PrimitiveDataType.iso8859_1:
                        return 1;
                    case PrimitiveDataType.utf8:
                        return 1;
                    case PrimitiveDataType.utf16:
                        return 2;
                    default:
                        throw new InvalidOperationException(string.Format("Illegal type for string: {0}", this.PrimitiveDataType));
                }
            }
        }

        /// <summary>
        /// Compares the definitions of the records and returns true if they are equal.
        /// </summary>
        /// <param name="other">Record to compare with.</param>
        /// <returns>True if the record defenitions are equal.</returns>
        public override bool DefinitionEquals(IValueRecord other)
        {
            // Assumes that any primitive record also implements IPrimitiveRecord and that any
            // string record implements IStringRecord, so the casts below are not checked for null.
            if (!other.IsPrimitive)
            {
                return false;
            }
            IPrimitiveRecord otherPrimitiveRecord = other as IPrimitiveRecord;
            IStringRecord otherStringRecord = null;
            if (!otherPrimitiveRecord.IsString)
            {
                return false;
            }

            otherStringRecord = otherPrimitiveRecord as IStringRecord;

            if (this.PrimitiveDataType != otherStringRecord.PrimitiveDataType)
            {
                return false;
            }

            if (this.MaxBytes != otherStringRecord.MaxBytes)
            {
                return false;
            }
            // object.Equals treats two null patterns as equal and compares two strings by value,
            // so records with no validation match each other.
            if (!object.Equals(this.InputValidation, otherStringRecord.InputValidation))
            {
                return false;
            }

            return true;
        }

        internal override Tea2PlusValueRecord Clone(Tea2PlusValueRecord rootRecord)
        {
            Tea2PlusStringRecord clone = new Tea2PlusStringRecord();

            // The clone starts with no link to a source record; CloneStorage then builds its
            // storage from this record and the given root record.
            clone.built = this.built;
            clone.PrimitiveDataType = this.PrimitiveDataType;
            clone.MaxBytes = this.MaxBytes;
            clone.InputValidation = this.InputValidation;
            clone.clonedRecord = null;
            clone.CloneStorage(this, rootRecord);

            return clone;
        }

        internal override object CloneWithSameStorage()
        {
            Tea2PlusStringRecord clone = new Tea2PlusStringRecord();

            clone.storage = this.storage;
            clone.built = this.built;
            clone.PrimitiveDataType = this.PrimitiveDataType;
            clone.MaxBytes = this.MaxBytes;
            clone.InputValidation = this.InputValidation;
            // Chained clones all point back to the first record: cloning A gives B with
            // clonedRecord A, and cloning B gives C with clonedRecord A, not B.
            clone.clonedRecord = this.clonedRecord ?? this;
            clone.parameter = this.parameter;

            return clone;
        }

        /// <summary>
        /// Returns the data size of the record (will be the same as <see cref="MaxBytes"/>).
        /// </summary>
        public override int DataSize
        {
            get
            {
                // Being equal to MaxBytes, the size is the full capacity, whatever the current
                // value's length, which is what the struct record adds up in its DataSize.
                return this.MaxBytes;
            }
        }

        /// <summary>
        /// Returns or sets the maximum number of bytes the string record can hold.
        /// </summary>
        public int MaxBytes { get; set; }

        /// <summary>
        /// Builds the parameter definition bit vector.
        /// </summary>
        public override void BuildParameterDefinition()
        {
            // A string record with no capacity is rejected before the base class builds the
            // definition bit vector.
            if (this.MaxBytes < 1)
            {
                throw new InvalidOperationException("MaxBytes less than 1!");
            }

            base.BuildParameterDefinition();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is IValueRecord valueRecord))
            {
                return false;
            }

            return this.Equals(valueRecord);
        }

        public override int GetHashCode()
        {
            // InputValidation is not part of the hash, so records that differ only in their
            // pattern hash the same, which is allowed because equal records still get equal
            // hashes.
            return (int)this.PrimitiveDataType ^ this.MaxBytes;
        }

        /// <summary>
        /// Checks if the provided value is valid for the record.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <param name="validationResult">Validation result.</param>
        /// <returns>True if value is valid.</returns>
        public override bool IsValid(PrimitiveValue value, Architecture.Entities.ParameterContext context, out ValidationResult validationResult)
        {
            // The parameter context plays no part in string validation.
            return this.IsValid(value, out validationResult);
        }
        /// <summary>
        /// Checks if the provided value is valid for the record.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <param name="validationResult">Validation result.</param>
        /// <returns>True if value is valid.</returns>
        public override bool IsValid(PrimitiveValue value, out ValidationResult validationResult)
        {
            // Checks run in order: null, then encoded length, then pattern, and the first failure
            // decides the result.
            if (value == default(PrimitiveValue))
            {
                validationResult = ValidationResult.NullReference;
                return false;
            }

            // Length is counted in encoded bytes, so "é" is 1 byte in iso8859_1 but 2 bytes in
            // utf8, and fails against MaxBytes 1 only in utf8.
            int stringBytes = this.GetStringBytes(value);

            if (stringBytes > this.MaxBytes)
            {
                validationResult = ValidationResult.InvalidStringLength;
                return false;
            }

            if (this.InputValidation != null)
            {
                // IsMatch succeeds if the pattern matches anywhere in the value unless the pattern
                // itself is anchored; Singleline lets '.' match newlines, and a match that runs
                // past one second throws RegexMatchTimeoutException instead of returning false.
                if (!new Regex(this.InputValidation, System.Text.RegularExpressions.RegexOptions.Singleline, TimeSpan.FromMilliseconds(1000)).IsMatch(value))
                {
                    validationResult = ValidationResult.InputValidationMismatch;
                    return false;
                }
            }

            validationResult = ValidationResult.OK;
            return true;
        }

        /// <summary>
        /// Returns or sets the value of the record.
        /// </summary>
        public override PrimitiveValue Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // The setter checks only null and byte length; the InputValidation pattern is not
                // applied here, only in IsValid.
                Check.NotNull.Require(log, value, nameof(value));

                int stringBytes = this.GetStringBytes(value);

                Check.InRange.Require(log, stringBytes <= this.MaxBytes, nameof(value), value, "String value uses {0} bytes encoded. Maximum of {1} allowed.", stringBytes, this.MaxBytes);

                base.Value = value;
            }
        }

        /// <summary>
        /// Same encoded byte count as GetStringBytes, so "ab" as utf16 gives 4.
        /// </summary>
        public uint GetStorageSize(string value)
        {
            return (uint)GetStringBytes(value);
        }
        #region Helper methods

        /// <summary>
        /// A data type that is not one of the three encodings falls through with a count of 0, so
        /// the length checks pass for it.
        /// </summary>
        private int GetStringBytes(PrimitiveValue value)
        {
            int stringBytes = 0;

            switch (this.PrimitiveDataType)
            {
                case PrimitiveDataType.iso8859_1:
                    stringBytes = Encoding.Latin1.GetByteCount(value);
                    break;
                case PrimitiveDataType.utf8:
                    stringBytes = Encoding.UTF8.GetByteCount(value);
                    break;
                case PrimitiveDataType.utf16:
                    // Both UTF-16 encodings give the same byte count; reading the data layout here
                    // still needs storage to be set for a utf16 record.
                    if (this.storage.DataLayout.IsBigEndian)
                    {
                        stringBytes = Encoding.BigEndianUnicode.GetByteCount(value);
                    }
                    else
                    {
                        stringBytes = Encoding.Unicode.GetByteCount(value);
                    }
                    break;
                default:
                    break;
            }

            return stringBytes;
        }

        #endregion

        public override Tea2PlusParameter Parameter
        {
            get
            {
                return this.parameter;
            }
            set
            {
                // The parameter can be set only once; later assignments are ignored while one is
                // present.
                if (this.Parameter == null)
                {
                    this.parameter = value;
                }
            }
        }
        public string InputValidation { get; internal set; }
        #region Tea2PlusValueRecord interface

        public override XElement ExportDefinitionItem(XmlVersion dataDefinitionVersion)
        {
            NamespaceAppender version1_0 = new NamespaceAppender(dataDefinitionVersion.Namespace);
            // Only the encoding and MaxBytes are written; InputValidation is not part of the
            // exported definition.
            return new XElement(version1_0.Get("String"),
                new XAttribute(ValueRecord.XmlDefinition.DataDef1_2.Attr.encoding, this.PrimitiveDataType.ToString()),
                new XAttribute(ValueRecord.XmlDefinition.DataDef1_2.Attr.dataSize, this.MaxBytes));
        }

        public override System.Collections.Generic.IEnumerable<XElement> ExportGlobalObjectsFromRecord()
        {
            // Strings contribute no global objects; callers such as the struct record skip a null
            // result.
            return null;
        }

        public override void ImportValueItem(XElement item)
        {
            if (!item.Name.Equals(XmlDefinition.Value.Elem.String))
            {
                throw new InvalidOperationException(string.Format("Trying to set string from {0}.", item.Name.LocalName));
            }

            // The explicit cast takes the element's text, and assigning through Value applies the
            // null and MaxBytes checks.
            this.Value = (string)item;
        }

        public override XElement ExportValueItem()
        {
            return new XElement(ValueRecord.XmlDefinition.Value.Elem.String, this.Value.ToString());
        }

        public override XElement ExportValueItem(bool useDefaultCaptions)
        {
            // Strings have no captions, so the flag does not change the output.
            return ExportValueItem();
        }
        #endregion
        /// <summary>
        /// Single static log shared by all string records for the Check calls in the Value setter.
        /// </summary>
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusStringRecord)));
    }
}
