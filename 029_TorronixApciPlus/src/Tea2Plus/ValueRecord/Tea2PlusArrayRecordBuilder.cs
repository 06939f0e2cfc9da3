/*
 * Builds the definition of an array record. The Tea2PlusArrayRecord is created up front,
 * optionally under a parent record being built. Length and AxisParameterCode read and write
 * straight through to that record. Each SetElementTypeTo method creates a child builder whose
 * record has this array as parent, installs that record as the element type, and returns the child
 * builder so the caller can configure the element. Calling another SetElementTypeTo replaces the
 * earlier element type. Nested arrays come from SetElementTypeToArray, which returns another
 * builder of this class.
 */
using System.Diagnostics.CodeAnalysis;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    /// <summary>
    /// Represents a builder for an <see cref="IArrayRecord"/>.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly",  Justification = "Disposed by Record")]
    internal sealed class Tea2PlusArrayRecordBuilder : IArrayRecordBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Tea2PlusArrayRecordBuilder"/> class.
        /// </summary>
        public Tea2PlusArrayRecordBuilder()
        {
            // A top-level array record with no parent.
            Record = new Tea2PlusArrayRecord();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Tea2PlusArrayRecordBuilder"/> class.
        /// </summary>
        /// <param name="parent">The parent IValueRecord (being built).</param>
        public Tea2PlusArrayRecordBuilder(Tea2PlusValueRecord parent)
        {
            // Used when this array is a member or element of a record still being built.
            Record = new Tea2PlusArrayRecord(parent);
        }

        /// <inheritdoc cref="IArrayRecordBuilder.Length"/>
        public int Length
        {
            get
            {
                return Record.Size;
            }
            set
            {
                // Length is the array's Size, so it sets the number of elements produced and
                // counted in DataSize.
                Record.Size = value;
            }
        }

        /// <inheritdoc cref="IArrayRecordBuilder.AxisParameterCode"/>
        public string AxisParameterCode
        {
            get
            {
                return Record.AxisParameterCode;
            }
            set
            {
                Record.AxisParameterCode = value;
            }
        }

        /// <inheritdoc cref="IArrayRecordBuilder.SetElementTypeToScalar"/>
        public IScalarRecordBuilder SetElementTypeToScalar()
        {
            // The element record is created with this array as its parent before it is installed
            // as the element type.
            var builder = new Tea2PlusScalarRecordBuilder(Record);
            Record.SetElementType(builder.Record);
            return builder;
        }

        /// <inheritdoc cref="IArrayRecordBuilder.SetElementTypeToEnum"/>
        public IEnumRecordBuilder SetElementTypeToEnum()
        {
            var builder = new Tea2PlusEnumRecordBuilder(Record);
            Record.SetElementType(builder.Record);
            return builder;
        }

        /// <inheritdoc cref="IArrayRecordBuilder.SetElementTypeToString"/>
        public IStringRecordBuilder SetElementTypeToString()
        {
            var builder = new Tea2PlusStringRecordBuilder(Record);
            Record.SetElementType(builder.Record);
            return builder;
        }

        /// <inheritdoc cref="IArrayRecordBuilder.SetElementTypeToBitField"/>
        public IBitFieldRecordBuilder SetElementTypeToBitField()
        {
            var builder = new Tea2PlusBitFieldRecordBuilder(Record);
            Record.SetElementType(builder.Record);
            return builder;
        }
        /// <inheritdoc cref="IArrayRecordBuilder.SetElementTypeToStruct"/>
        public IStructRecordBuilder SetElementTypeToStruct()
        {
            var builder = new Tea2PlusStructRecordBuilder(Record);
            Record.SetElementType(builder.Record);
            return builder;
        }

        /// <inheritdoc cref="IArrayRecordBuilder.SetElementTypeToArray"/>
        public IArrayRecordBuilder SetElementTypeToArray()
        {
            // Arrays of arrays: the inner builder's record becomes this array's element type.
            var builder = new Tea2PlusArrayRecordBuilder(Record);
            Record.SetElementType(builder.Record);
            return builder;
        }

        /// <inheritdoc cref="IArrayRecordBuilder.SetElementTypeToBlob"/>
        public IBlobRecordBuilder SetElementTypeToBlob()
        {
            var builder = new Tea2PlusBlobRecordBuilder(Record);
            Record.SetElementType(builder.Record);
            return builder;
        }

        /// <inheritdoc cref="IArrayRecordBuilder.SetElementTypeToBoolean"/>
        public IBoolRecordBuilder SetElementTypeToBoolean()
        {
            var builder = new Tea2PlusBoolRecordBuilder(Record);
            Record.SetElementType(builder.Record);
            return builder;
        }
        /// <inheritdoc cref="IArrayRecordBuilder.Record"/>
        IValueRecord IValueRecordBuilder.Record
        {
            // Both Record properties return the same object.
            get { return Record; }
        }

        /// <inheritdoc cref="IArrayRecordBuilder.Record"/>
        public Tea2PlusArrayRecord Record { get; }
    }
}
