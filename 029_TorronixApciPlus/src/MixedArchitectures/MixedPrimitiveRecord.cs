using System;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.MixedArchitectures
{
    /// <summary>
    /// An abstract class for a mixed primitive record.
    /// </summary>
    internal abstract class MixedPrimitiveRecord : IPrimitiveRecord
    {
        /// <summary>
        /// The Tea2 primitive record.
        /// </summary>
        internal IPrimitiveRecord tea2Primitive;

        /// <summary>
        /// The Tea2Plus primitive record.
        /// </summary>
        internal IPrimitiveRecord tea2PlusPrimitive;

        /// <summary>
        /// Returns a copy of this MixedPrimitiveRecord.
        /// </summary>
        /// <returns>A copy of this MixedPrimitiveRecord.</returns>
        public abstract object Clone();

        /// <summary>
        /// Constructs a MixedPrimitiveRecord object.
        /// </summary>
        internal MixedPrimitiveRecord(IPrimitiveRecord tea2Record, IPrimitiveRecord tea2PlusRecord)
        {
            // Both records are stored by reference, so changes made through this record reach the
            // parameters' own records.
            tea2Primitive = tea2Record;
            tea2PlusPrimitive = tea2PlusRecord;
        }

        /// <summary>
		/// Returns a bool indicating whether a specified MixedPrimitiveRecord is equal to this one.
		/// </summary>
		/// <param name="other">A IValueRecord to check.</param>
		/// <returns>True if the one:s are equal, else false.</returns>
		public bool Equals(IValueRecord other)
        {
            var mixedPrimitiveRecord = other as MixedPrimitiveRecord;
            if (mixedPrimitiveRecord == null) return false;
            // Both sides must match; a plain Tea2 or Tea2Plus record is never equal to a mixed
            // one.
            return tea2Primitive.Equals(mixedPrimitiveRecord.tea2Primitive) && tea2PlusPrimitive.Equals(mixedPrimitiveRecord.tea2PlusPrimitive);
        }

        /// <summary>
        /// The RecordType value is used to determine what the record contains.
        /// </summary>
        public RecordType RecordType
        {
            // Type and shape members such as RecordType, DataSize and the Is... kind checks use
            // only the Tea2Plus record, while the structural Is... flags need both sides to agree.
            get { return tea2PlusPrimitive.RecordType; }
        }

        /// <summary>
        /// Determines whether the record is a primitive value.
        /// </summary>
        public bool IsPrimitive
        {
            get
            {
                // Only true when both records agree, so a mismatch between the two sides reports
                // false.
                return tea2PlusPrimitive.IsPrimitive && tea2Primitive.IsPrimitive;
            }
        }

        /// <summary>
        /// Determines whether the record is a structure.
        /// </summary>
        public bool IsStruct
        {
            get
            {
                return tea2PlusPrimitive.IsStruct && tea2Primitive.IsStruct;
            }
        }

        /// <summary>
        /// Determines whether the record is an array.
        /// </summary>
        public bool IsArray
        {
            get
            {
                return tea2PlusPrimitive.IsArray && tea2Primitive.IsArray;
            }
        }

        /// <summary>
        /// Determines whether the record is a matrix.
        /// </summary>
        public bool IsMatrix
        {
            get
            {
                return tea2PlusPrimitive.IsMatrix && tea2Primitive.IsMatrix;
            }
        }

        /// <summary>
        /// Determines whether the record is a axis.
        /// </summary>
        public bool IsAxis
        {
            get
            {
                return tea2PlusPrimitive.IsAxis && tea2Primitive.IsAxis;
            }
        }

        /// <summary>
        /// Determines whether the record is a bitfield.
        /// </summary>
        public bool IsBitField
        {
            get
            {
                return tea2PlusPrimitive.IsBitField && tea2Primitive.IsBitField;
            }
        }

        /// <summary>
        /// Determines whether the record is a blob.
        /// </summary>
        public bool IsBlob
        {
            get
            {
                return tea2PlusPrimitive.IsBlob && tea2Primitive.IsBlob;
            }
        }

        /// <summary>
        /// Determines whether the record has a value or not.
        /// </summary>
        public bool HasValue
        {
            // The value counts as present only when both sides hold it.
            get { return tea2Primitive.HasValue && tea2PlusPrimitive.HasValue; }
        }

        /// <summary>
        /// Determines whether the value have been changed since the last reset.
        /// </summary>
        public bool IsValueChanged
        {
            // Reports a change only when both sides have changed, not just one.
            get { return tea2Primitive.IsValueChanged && tea2PlusPrimitive.IsValueChanged; }
        }

        /// <summary>
        /// Resets the value changed flag.
        /// </summary>
        public void ResetValueChanged()
        {
            tea2Primitive.ResetValueChanged();
            tea2PlusPrimitive.ResetValueChanged();
        }

        /// <summary>
        /// Sets the value changed flag.
        /// </summary>
        public void SetValueChanged()
        {
            tea2Primitive.SetValueChanged();
            tea2PlusPrimitive.SetValueChanged();
        }

        /// <summary>
        /// Determines whether the definition of the record equals the definition of another record.
        /// </summary>
        /// <param name="other">The other record.</param>
        /// <returns>
        /// True if the record definitions are equal.
        /// </returns>
        public bool DefinitionEquals(IValueRecord other)
        {
            // A bare Tea2 record is compared with the Tea2 side only, and a Tea2Plus record with
            // the Tea2Plus side only.
            if (other is EnumRecord || other is ScalarRecord || other is StringRecord)
                return this.tea2Primitive.DefinitionEquals(other);

            if (other is Tea2PlusBoolRecord || other is Tea2PlusScalarRecord || other is Tea2PlusStringRecord)
                return this.tea2PlusPrimitive.DefinitionEquals(other);

            var mixedPrimitiveRecord = other as MixedPrimitiveRecord;
            if (mixedPrimitiveRecord == null) return false;
            // Two mixed records need both definitions to match.
            return tea2Primitive.DefinitionEquals(mixedPrimitiveRecord.tea2Primitive) && tea2PlusPrimitive.DefinitionEquals(mixedPrimitiveRecord.tea2PlusPrimitive);
        }

        /// <summary>
        /// Gets the complete length of a binary data representation of the record in bytes.
        /// </summary>
        /// <returns>The complete length of the binary data representation of the record in bytes.</returns>
        public int DataSize
        {
            get { return tea2PlusPrimitive.DataSize; }
        }

        /// <summary>
        /// Gets the PrimitiveDataType inidcation what kind of primitive object the record contains.
        /// </summary>
        public PrimitiveDataType PrimitiveDataType
        {
            get { return tea2PlusPrimitive.PrimitiveDataType; }
        }

        /// <summary>
        /// Gets the PrimitiveRecordType indicating wether the record is a
        /// primitive, structure, array, matrix or bitfield.
        /// </summary>
        public PrimitiveRecordType PrimitiveRecordType
        {
            get { return tea2PlusPrimitive.PrimitiveRecordType; }
        }

        /// <summary>
        /// Determines whether the record is an enumeration.
        /// </summary>
        public bool IsEnum
        {
            get { return tea2PlusPrimitive.IsEnum; }
        }

        /// <summary>
        /// Determines whether the record is a scalar.
        /// </summary>
        public bool IsScalar
        {
            get { return tea2PlusPrimitive.IsScalar; }
        }

        /// <summary>
        /// Determines whether the record is a string.
        /// </summary>
        public bool IsString
        {
            get { return tea2PlusPrimitive.IsString; }
        }

        /// <summary>
        /// Determines whether the record is a bool.
        /// </summary>
        public bool IsBool
        {
            get { return tea2PlusPrimitive.IsBool; }
        }

        /// <summary>
        /// Determines whether the record is a datetime.
        /// </summary>
        public bool IsDateTime
        {
            get { return tea2PlusPrimitive.IsDateTime; }
        }

        /// <summary>
        /// Determines whether a primitive value is valid in the current context.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="validationResult">Contains information related to the validation result.</param>
        /// <returns>True if success, false otherwise</returns>
        public bool IsValid(PrimitiveValue value, out ValidationResult validationResult)
        {
            // Only the Tea2Plus rules are applied, even though the setter also writes the value to
            // Tea2.
            return tea2PlusPrimitive.IsValid(value, out validationResult);
        }

        /// <summary>
        /// Determines whether a primitive value is valid in a specified parameter context.
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <param name="context">The parameter context.</param>
        /// <param name="validationResult">Contains information related to the validation result.</param>
        /// <returns>True if success, false otherwise</returns>
        public bool IsValid(PrimitiveValue value, ParameterContext context, out ValidationResult validationResult)
        {
            return tea2PlusPrimitive.IsValid(value, context, out validationResult);
        }

        /// <summary>
        /// Gets or sets the value of this record.
        /// </summary>
        public PrimitiveValue Value
        {
            get { return tea2PlusPrimitive.Value; }
            set
            {
                // The Tea2 record is written first. If that write throws, the Tea2Plus record
                // keeps its old value, and the two sides differ.
                this.tea2Primitive.Value = value;
                this.tea2PlusPrimitive.Value = value;
            }
        }
    }
}
