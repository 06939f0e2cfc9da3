using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    /// <summary>
    /// This record can be used to build TEA 2.0+ string records.
    /// </summary>
    internal sealed class Tea2PlusStringRecordBuilder : IStringRecordBuilder
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Tea2PlusStringRecordBuilder()
        {
            // As with the scalar builder, each property writes straight through to this one
            // record.
            this.Record = new Tea2PlusStringRecord();
        }

        /// <summary>
        /// Constructor with parent record
        /// </summary>
        /// <param name="parent"></param>
        public Tea2PlusStringRecordBuilder(Tea2PlusValueRecord parent)
        {
            this.Record = new Tea2PlusStringRecord(parent);
        }

        /// <summary>
        /// Returns or sets the primitive data type.
        /// </summary>
        public PrimitiveDataType DataType
        {
            get
            {
                return Record.PrimitiveDataType;
            }
            set
            {
                Record.PrimitiveDataType = value;
            }
        }

        /// <summary>
        /// Returns or sets the data size (max size).
        /// </summary>
        public int DataSize
        {
            get
            {
                return Record.MaxBytes;
            }
            // DataSize maps to MaxBytes. The value is not checked here; BuildParameterDefinition
            // later requires it to be at least 1.
            set
            {
                Record.MaxBytes = value;
            }
        }

        /// <summary>
        /// Returns or sets the input validation.
        /// </summary>
        public string InputValidation
        {
            get
            {
                return Record.InputValidation;
            }
            // The pattern is only stored here. A malformed pattern first surfaces when IsValid
            // builds the Regex.
            set
            {
                Record.InputValidation = value;
            }
        }

        IValueRecord IValueRecordBuilder.Record => this.Record;

        /// <summary>
        /// Returns the string record
        /// </summary>
        public Tea2PlusStringRecord Record { get; }
    }
}
