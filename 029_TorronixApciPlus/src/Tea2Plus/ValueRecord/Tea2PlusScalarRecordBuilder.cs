using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    /// <summary>
    /// This class can be used to build TEA 2.0+ scalar records.
    /// </summary>
    internal sealed class Tea2PlusScalarRecordBuilder : IScalarRecordBuilder
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Tea2PlusScalarRecordBuilder()
        {
            // The builder owns this one record for its whole life. Every property below reads or
            // writes it directly, so the builder keeps no state of its own.
            this.Record = new Tea2PlusScalarRecord();
        }

        /// <summary>
        /// Constructor with parent
        /// </summary>
        /// <param name="parent"></param>
        public Tea2PlusScalarRecordBuilder(Tea2PlusValueRecord parent)
        {
            // The parent is handed straight to the record. The builder itself never stores or uses
            // it.
            this.Record = new Tea2PlusScalarRecord(parent);
        }

        /// <summary>
        /// Returns or sets the scalar record data type.
        /// </summary>
        /// <see cref="PrimitiveDataType"/>
        public PrimitiveDataType DataType
        {
            get
            {
                return this.Record.PrimitiveDataType;
            }
            set
            {
                this.Record.PrimitiveDataType = value;
            }
        }

        /// <summary>
        /// Returns or sets the scalar record compu method.
        /// </summary>
        /// <see cref="ICompuMethod"/>
        public ICompuMethod CompuMethod
        {
            get
            {
                return this.Record.CompuMethod;
            }
            set
            {
                this.Record.CompuMethod = value;
            }
        }

        /// <summary>
        /// Returns or sets the unit of the scalar.
        /// </summary>
        /// <see cref="Unit"/>
        public Unit Unit
        {
            get
            {
                return this.Record.Unit;
            }
            set
            {
                this.Record.Unit = value;
            }
        }

        /// <summary>
        /// Returns or sets the min value of the scalar (the value of the hardware).
        /// </summary>
        public PrimitiveValue MinValueInternal
        {
            get
            {
                // Min and max go through the record's internal-value accessors, so any rules in
                // those methods also apply when the builder sets them.
                return this.Record.getInternalMinValue();
            }
            set
            {
                this.Record.SetInternalMinValue(value);
            }
        }

        /// <summary>
        /// Returns or sets the max value of the scalar (the value of the hardware).
        /// </summary>
        public PrimitiveValue MaxValueInternal
        {
            get
            {
                return this.Record.getInternalMaxValue();
            }
            set
            {
                this.Record.SetInternalMaxValue(value);
            }
        }

        /// <summary>
        /// Returns or sets the number of decimals used to represent the scalar value.
        /// </summary>
        public int NumberOfDecimals
        {
            get
            {
                return this.Record.NumberOfDecimals;
            }
            set
            {
                this.Record.NumberOfDecimals = value;
            }
        }

        /// <summary>
        /// Returns the scalar record
        /// </summary>
        public Tea2PlusScalarRecord Record { get; }

        /// <summary>
        /// This explicit implementation returns the same record typed as IValueRecord. Callers of
        /// IValueRecordBuilder then get it without needing the concrete type.
        /// </summary>
        IValueRecord IValueRecordBuilder.Record => this.Record;
    }
}
