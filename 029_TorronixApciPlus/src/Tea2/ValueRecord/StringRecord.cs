/*
 * Holds one ISO 8859-1 text value in memory, capped at DataSize bytes, with its own change flag
 * and a set-once parameter link. Length is counted as one byte per character. That count is
 * checked in IsValid, which reports a result, and in the Value and SetValue setters, which throw
 * through the Check helpers. Value marks the record changed only when the text differs or was
 * absent, while SetValue stores without touching the flag. XML import accepts two element formats,
 * and export writes the text plus a size-only definition.
 */
namespace Torronix.ApciPlus.Tea2.ValueRecord
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Torronix.ApciPlus.Architecture.ValueRecord;
    using Torronix.ApciPlus.Checking;
    using Torronix.ApciPlus.Logging;
    using Torronix.ApciPlus.Tea2.ValueRecord.XmlDefinition;
    using Torronix.ApciPlus.Tea2Plus.ValueRecord;

    /// <summary>
    /// Record for storing iso 8859-1 string data in byte array blob storage in <see cref="Tea2DataSource"/>.
    /// </summary>
    internal sealed class StringRecord : ValueRecord, IStringRecord
    {
        /// <summary>
        /// Passed to the Check requirements in ValidateValue.
        /// </summary>
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(StringRecord)));

        /// <summary>
        /// Null means no value yet; HasValue and Equals rely on that.
        /// </summary>
        private string dataValue;
        private Tea2Parameter parameter;
        private bool valueChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringRecord"/> class.
        /// </summary>
        public StringRecord(int dataSize)
        {
            // A zero size is rejected because no text could fit.
            if (dataSize == 0)
            {
                throw new InvalidOperationException("Illegal datasize supplied from database");
            }

            DataSize = dataSize;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash uses only DataSize, which Equals also requires to match, so equal records
            // hash equally.
            return DataSize;
        }

        /// <inheritdoc />
        public bool Equals(IValueRecord other)
        {
            var record = other as StringRecord;
            // Records are equal when sizes match and the texts match ordinally. Two records
            // without values are equal.
            return (record != null) && (DataSize == record.DataSize && string.Equals(dataValue, record.dataValue));
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            var record = obj as StringRecord;
            // Resolves to Equals(IValueRecord), the more specific overload for a StringRecord
            // argument.
            return (record != null) && Equals(record);
        }

        /// <inheritdoc />
        public object Clone()
        {
            // The copy has the same size and text, but no Parameter and a cleared change flag.
            return new StringRecord(DataSize) { dataValue = (string)dataValue?.Clone() };
        }

        /// <inheritdoc />
        public RecordType RecordType => RecordType.Primitive;

        /// <inheritdoc />
        public bool IsPrimitive => true;

        /// <inheritdoc />
        public bool IsStruct => false;

        /// <inheritdoc />
        public bool IsArray => false;

        /// <inheritdoc />
        public bool IsMatrix => false;

        /// <inheritdoc />
        public bool IsAxis => false;

        /// <inheritdoc />
        public bool IsBitField => false;

        /// <inheritdoc />
        public bool IsBlob => false;

        /// <inheritdoc />
        public bool HasValue => dataValue != null;

        /// <inheritdoc />
        public bool IsValueChanged => valueChanged;

        /// <inheritdoc />
        public void ResetValueChanged()
        {
            valueChanged = false;
        }

        /// <inheritdoc />
        public void SetValueChanged()
        {
            valueChanged = true;
        }

        /// <inheritdoc />
        public bool DefinitionEquals(IValueRecord other)
        {
            var record = other as StringRecord;
            return (record != null) && DataSize == record.DataSize;
        }

        /// <inheritdoc />
        public int DataSize { get; }

        /// <inheritdoc />
        public PrimitiveDataType PrimitiveDataType => PrimitiveDataType.iso8859_1;

        /// <inheritdoc />
        public PrimitiveRecordType PrimitiveRecordType => PrimitiveRecordType.String;

        /// <inheritdoc />
        public bool IsEnum => false;

        /// <inheritdoc />
        public bool IsScalar => false;

        /// <inheritdoc />
        public bool IsString => true;

        /// <inheritdoc />
        public bool IsBool => false;

        /// <inheritdoc />
        public bool IsDateTime => false;

        /// <inheritdoc />
        public bool IsValid(PrimitiveValue value, out ValidationResult validationResult)
        {
            validationResult = ValidationResult.OK;
            // A null value counts as 0 bytes and passes. Only a length over MaxBytes fails.
            // Example: DataSize 4 with "hello" gives 5 > 4, so InvalidStringLength.
            if ((value == null ? 0 : GetStorageSize(value)) > MaxBytes)
            {
                validationResult = ValidationResult.InvalidStringLength;
            }

            return validationResult == ValidationResult.OK;
        }

        /// <inheritdoc />
        public bool IsValid(PrimitiveValue value, Torronix.ApciPlus.Architecture.Entities.ParameterContext context, out ValidationResult validationResult)
        {
            // The context is ignored; strings have only the length rule.
            return IsValid(value, out validationResult);
        }

        /// <inheritdoc />
        public PrimitiveValue Value
        {
            get
            {
                if (!HasValue)
                {
                    throw new InvalidOperationException("Must have value to read value.");
                }

                return dataValue;
            }

            set
            {
                ValidateValue(value);
                // Flags a change when there was no value before or the text differs. Writing the
                // same text again leaves the flag as it was.
                if (((PrimitiveValue)dataValue != value) || !HasValue)
                {
                    valueChanged = true;
                }

                dataValue = value;
            }
        }

        private void ValidateValue(PrimitiveValue value)
        {
            // Unlike IsValid, this refuses null outright. The encoded size must then not exceed
            // MaxBytes, otherwise the range requirement fails with both numbers in its message.
            Check.NotNull.Require(log, value, nameof(value));
            var storageSizeOfValue = GetStorageSize(value);
            Check.InRange.Require(log, storageSizeOfValue <= MaxBytes, nameof(value), value, "String value uses {0} bytes encoded. Maximum of {1} allowed.", storageSizeOfValue, MaxBytes);
        }

        /// <inheritdoc/>
        public int MaxBytes => DataSize;

        /// <inheritdoc/>
        public string InputValidation => null;

        /// <inheritdoc />
        public uint GetStorageSize(string value)
        {
            // One byte per character, matching the single-byte ISO 8859-1 encoding.
            return (uint)value.Length;
        }

        /// <inheritdoc />
        public void SetValue(string value)
        {
            // Validated like Value, but the change flag is not set.
            ValidateValue(value);
            dataValue = value;
        }

        /// <inheritdoc />
        public Tea2Parameter Parameter
        {
            get => parameter;
            set
            {
                if (parameter == null)
                {
                    parameter = value;
                }
            }
        }

        /// <inheritdoc />
        public XElement ExportValueItem(bool useDefaultCaptions)
        {
            throw new NotSupportedException("ExportValueItem with Default Captions is not supported by TEA2, use the ExportValueItem() instead.");
        }

        /// <inheritdoc />
        public XElement ExportValueItem()
        {
            // Writes the text as it is. With no value, the Value element has no content.
            return new XElement(ParameterValue1_0.Elem.String, new XElement(ParameterValue1_0.Elem.Value, dataValue));
        }

        /// <inheritdoc />
        public void ImportValueItem(XElement item)
        {
            if (item.Name.Equals(ParameterValue1_0.Elem.String))
            {
                // A missing Value child converts to null, which the Value setter then rejects.
                Value = (string)item.Element(ParameterValue1_0.Elem.Value);
                return;
            }

            if (item.Name.Equals(Tea2Plus.ValueRecord.XmlDefinition.Value.Elem.String))
            {
                // The Tea2Plus format carries the text directly as the element's content.
                Value = (string)item;
                return;
            }

            throw new InvalidOperationException($"Tried to set String from {item.Name.LocalName}");
        }

        /// <inheritdoc />
        public XElement ExportDefinitionItem()
        {
            return new XElement(DataDef1_0.Elem.String, new XAttribute(DataDef1_0.Attr.dataSize, DataSize));
        }

        /// <inheritdoc />
        public System.Collections.Generic.IEnumerable<XElement> ExportGlobalObjectsFromRecord()
        {
            // Strings reference no unit or dimension, so the list is empty.
            return new List<XElement>();
        }
    }
}
