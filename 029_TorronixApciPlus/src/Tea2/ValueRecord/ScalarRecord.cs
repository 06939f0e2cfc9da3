/*
 * Holds one numeric parameter value whose bytes live in a DataStorage, either at an array slot or
 * as a bit range inside a larger word. The record keeps min, max, byte width, decimals and a
 * default unit. The public Value, MinValue and MaxValue are converted by AutoConverter into the
 * display unit, while DefaultValue and the stored limits stay in the default unit. Several records
 * may point at one storage, and the three clone paths either copy it, share it, or rebind to a
 * parent's. Validation, equality and the XML definition, value and global-object exports all work
 * from these same fields.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2.ValueRecord.XmlDefinition;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Utilities;
using RecordType = Torronix.ApciPlus.Architecture.ValueRecord.RecordType;

namespace Torronix.ApciPlus.Tea2.ValueRecord
{
    /// <summary>
    /// Record for storing scalar data in byte array blob storage in <see cref="Tea2DataSource"/>.
    /// </summary>
    internal sealed class ScalarRecord : INativeUnitScalarRecord, IBitFieldMemberable, IScalarRecord, IImportExportParameterValueRecord
    {
        /// <summary>
        /// Bit width of the value. Int32.MaxValue (BitsNotUsedIndicator) means the record is not a
        /// bit field and reads a whole array slot instead. The first constructor leaves this
        /// initializer in place.
        /// </summary>
        private readonly int noOfBits = BitsNotUsedIndicator;
        /// <summary>
        /// Limits are in the default unit, so IsValid restores input to that unit before comparing
        /// against them.
        /// </summary>
        private double min;
        private double max;
        /// <summary>
        /// Byte width is 1, 2 or 4 at construction, and Resize can change it later. It also drives
        /// GetHashCode, equality and the exported datatype.
        /// </summary>
        private byte dataSize;
        private byte numberOfDecimals;
        private Tea2Parameter parameter;

        /// <summary>
        /// Backing store, possibly shared with other records through CloneWithSameStorage or the
        /// bit-field constructor, so writes through this record are seen by every record pointing
        /// at the same object.
        /// </summary>
        internal DataStorage storage;
        /// <summary>
        /// Slot in the storage array that is read when no bit range is used; SetIndex moves it.
        /// </summary>
        private int arrayIndex;
        /// <summary>
        /// The first bit and the table flag are passed to the storage only when AreBitsUsed is
        /// true.
        /// </summary>
        private readonly int startBit;
        private readonly bool isTable;

        private const int BitsNotUsedIndicator = Int32.MaxValue;

        /// <summary>
        /// Initializes a new instance of <see cref="ScalarRecord"/>.
        /// </summary>
        public ScalarRecord(double min, double max, byte dataSize, Unit unit, byte numberOfDecimals)
        {
            // Only 1, 2 or 4 byte widths are accepted. Anything else, such as 3 or 8, throws
            // before any field is set.
            if ((dataSize != 1) && (dataSize != 2) && (dataSize != 4))
            {
                throw new InvalidOperationException("Illegal datasize supplied from database");
            }

            this.min = min;
            this.max = max;
            this.dataSize = dataSize;
            DefaultUnit = unit;
            this.numberOfDecimals = numberOfDecimals;
            // This standalone record gets its own new storage at slot 0, with no bit range, since
            // noOfBits keeps its initializer.
            storage = new DataStorage();
            arrayIndex = 0;
        }

        /// <summary>
        /// Array-slot form: startBit 0 and the sentinel bit count make reads go through
        /// storage.GetValue(arrayIndex).
        /// </summary>
        public ScalarRecord(double min, double max, byte dataSize, Unit unit, byte numberOfDecimals, DataStorage storage, int arrayIndex)
            : this(min, max, dataSize, unit, numberOfDecimals, storage, arrayIndex, 0, BitsNotUsedIndicator, false)
        {
        }

        /// <summary>
        /// Bit-field form: the slot is fixed to 0, and reads go through storage.GetValue(startBit,
        /// noOfBits, isTable).
        /// </summary>
        public ScalarRecord(double min, double max, byte dataSize, Unit unit, byte numberOfDecimals, DataStorage storage, int startBit, int noOfBits, bool isTable)
            : this(min, max, dataSize, unit, numberOfDecimals, storage, 0, startBit, noOfBits, isTable)
        {
        }

        /// <summary>
        /// Shared initializer for the storage-backed forms. The storage passed in is stored as the
        /// reference given, not copied.
        /// </summary>
        private ScalarRecord(double min, double max, byte dataSize, Unit unit, byte numberOfDecimals, DataStorage storage, int arrayIndex, int startBit, int noOfBits, bool isTable)
        {
            if ((dataSize != 1) && (dataSize != 2) && (dataSize != 4))
            {
                throw new InvalidOperationException("Illegal data size supplied from database");
            }

            this.min = min;
            this.max = max;
            this.dataSize = dataSize;
            DefaultUnit = unit;
            this.numberOfDecimals = numberOfDecimals;
            this.storage = storage;
            this.arrayIndex = arrayIndex;
            this.startBit = startBit;
            this.noOfBits = noOfBits;
            this.isTable = isTable;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash uses only dataSize. This stays consistent with Equals because equal records
            // must pass RecordComparision, which requires equal dataSize.
            return dataSize;
        }

        /// <inheritdoc />
        public bool Equals(ScalarRecord other)
        {
            // The definition must match first. A null or non-scalar other fails here, so the later
            // reads of other happen only for a ScalarRecord.
            if (!DefinitionEquals(other))
            {
                return false;
            }

            if (HasValue != other.HasValue)
            {
                return false;
            }

            // Two records without values are equal on definition alone. Otherwise the default-unit
            // values read from each storage are compared.
            return !HasValue || DefaultValue.Equals(other.DefaultValue);
        }

        /// <inheritdoc />
        public bool Equals(IValueRecord other)
        {
            return Equals(other as ScalarRecord);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as ScalarRecord);
        }

        /// <inheritdoc />
        public object Clone()
        {
            // Deep copy: the clone gets its own storage copy, so later writes to either record do
            // not affect the other. Parameter is carried over through the set-once setter.
            var storageClone = (DataStorage)storage.Clone();
            return new ScalarRecord(min, max, dataSize, DefaultUnit, numberOfDecimals, storageClone, arrayIndex, startBit, noOfBits, isTable) { Parameter = Parameter };
        }

        /// <summary>
        /// Shallow copy that shares the same storage object, so a value written through one record
        /// is read by the other.
        /// </summary>
        internal ScalarRecord CloneWithSameStorage()
        {
            return new ScalarRecord(min, max, dataSize, DefaultUnit, numberOfDecimals, storage, arrayIndex, startBit, noOfBits, isTable) { Parameter = Parameter };
        }

        /// <summary>
        /// Rebinds the copy to the given storage while keeping the same slot or bit range.
        /// StructMemberRecord's copy constructor calls this with its parent's storage.
        /// </summary>
        public IBitFieldMemberable Clone(DataStorage parentStorage)
        {
            return new ScalarRecord(min, max, dataSize, DefaultUnit, numberOfDecimals, parentStorage, arrayIndex, startBit, noOfBits, isTable) { Parameter = Parameter };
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
        public bool HasValue => storage.HasValue;

        /// <inheritdoc />
        public bool IsValueChanged => storage.IsValueChanged(arrayIndex);

        /// <inheritdoc />
        public void ResetValueChanged()
        {
            // Change flags are kept per slot inside the storage. Passing false clears the flag
            // here, and SetValueChanged passes true to set it.
            storage.ResetChanged(arrayIndex, false);
        }

        /// <inheritdoc />
        public void SetValueChanged()
        {
            storage.ResetChanged(arrayIndex, true);
        }

        /// <inheritdoc />
        public bool DefinitionEquals(IValueRecord other)
        {
            var otherScalar = other as ScalarRecord;
            if (otherScalar == null)
            {
                return false;
            }

            // A null default unit matches only another null unit. Otherwise the unit is compared
            // with Equals after the numeric fields.
            if (DefaultUnit == null)
            {
                return otherScalar.DefaultUnit == null && RecordComparision(otherScalar);
            }

            return RecordComparision(otherScalar) && DefaultUnit.Equals(otherScalar.DefaultUnit);
        }

        private bool RecordComparision(ScalarRecord otherScalar)
        {
            // min and max use an approximate floating-point comparison, so tiny rounding
            // differences do not break equality. Byte width and decimals must match exactly.
            return FloatingPointComparer.Approximates(min, otherScalar.min) && FloatingPointComparer.Approximates(max, otherScalar.max) && (dataSize == otherScalar.dataSize) && (numberOfDecimals == otherScalar.numberOfDecimals);
        }

        /// <inheritdoc />
        public int DataSize => dataSize;

        /// <summary>
        /// Changes only the declared width. Storage contents, min and max are left as they are, but
        /// hashing, equality and the exported datatype follow the new width.
        /// </summary>
        internal void Resize(byte newDataSize)
        {
            dataSize = newDataSize;
        }

        /// <inheritdoc />
        public PrimitiveDataType PrimitiveDataType => PrimitiveDataType.float64;

        /// <inheritdoc />
        public PrimitiveRecordType PrimitiveRecordType => PrimitiveRecordType.Scalar;

        /// <inheritdoc />
        public bool IsEnum => false;

        /// <inheritdoc />
        public bool IsScalar => true;

        /// <inheritdoc />
        public bool IsString => false;

        /// <inheritdoc />
        public bool IsBool => false;

        /// <inheritdoc />
        public bool IsDateTime => false;

        /// <inheritdoc />
        public bool IsValid(PrimitiveValue value, out ValidationResult validationResult)
        {
            double dataValue;
            // Casting a PrimitiveValue with non-numeric content to double throws FormatException.
            // That exception is turned into InvalidFormat instead of propagating.
            try
            {
                dataValue = (double)value;
            }
            catch (FormatException)
            {
                validationResult = ValidationResult.InvalidFormat;
                return false;
            }

            // The input is in the display unit. Restoring it to the default unit lets it be
            // compared with min and max, which are stored in that unit.
            dataValue = (double)AutoConverter.Restore(dataValue, DefaultUnit);

            // Max is checked before min, so only one failure is reported. Example: min 0, max 100
            // and a restored value of 120 give MaxValueExceeded, while 50 gives OK.
            if (MinMaxValidator.IsGreaterThanMax(dataValue, max))
            {
                validationResult = ValidationResult.MaxValueExceeded;
            }
            else if (MinMaxValidator.IsLessThanMin(dataValue, min))
            {
                validationResult = ValidationResult.MinValueExceeded;
            }
            else
            {
                validationResult = ValidationResult.OK;
            }

            return validationResult == ValidationResult.OK;
        }

        /// <inheritdoc />
        public bool IsValid(PrimitiveValue value, Architecture.Entities.ParameterContext context, out ValidationResult validationResult)
        {
            // With a context, the check is delegated using this record's Parameter code, so
            // Parameter must be set. Without a context, the plain min/max check runs.
            return context != null ? context.IsValid(Parameter.Id.Code, value, out validationResult) : IsValid(value, out validationResult);
        }

        /// <inheritdoc />
        public PrimitiveValue Value
        {
            // Reads the default-unit value and converts it to the display unit. It throws through
            // DefaultValue when the storage has no value.
            get => AutoConverter.Convert(DefaultValue, DefaultUnit);
            set
            {
                // Incoming values are in the display unit and are converted back to the default
                // unit before storing.
                PrimitiveValue restoredValue = AutoConverter.Restore(value, DefaultUnit);
                DefaultValue = restoredValue;
            }
        }

        /// <inheritdoc />
        public PrimitiveValue DefaultValue
        {
            get
            {
                if (!storage.HasValue)
                {
                    throw new InvalidOperationException("This scalar record does not have a value.");
                }

                // Bit-field records read their bit range and other records read their array slot;
                // either result is cast to double.
                return (double)(AreBitsUsed ? storage.GetValue(startBit, noOfBits, isTable) : storage.GetValue(arrayIndex));
            }

            internal set
            {
                // The first write allocates the storage and flags this slot as changed. Later
                // writes only update the slot or bit range here.
                if (!storage.HasValue)
                {
                    storage.CreateInitialStorage();
                    SetValueChanged();
                }

                if (AreBitsUsed)
                {
                    storage.SetValue(startBit, noOfBits, isTable, value);
                }
                else
                {
                    storage.SetValue(arrayIndex, value);
                }
            }
        }

        /// <summary>
        /// True only when a real bit count was given. The sentinel Int32.MaxValue marks whole-slot
        /// access.
        /// </summary>
        private bool AreBitsUsed => !(noOfBits == BitsNotUsedIndicator);

        /// <inheritdoc />
        public ICompuMethod CompuMethod => null;

        /// <inheritdoc />
        public Unit Unit => AutoConvertUnitInfo().Unit;

        internal Unit DefaultUnit { get; }

        /// <inheritdoc />
        public PrimitiveValue MinValue => AutoConverter.Convert(min, DefaultUnit);

        internal PrimitiveValue DefaultMinValue => min;

        /// <inheritdoc />
        public PrimitiveValue MaxValue => AutoConverter.Convert(max, DefaultUnit);

        internal PrimitiveValue DefaultMaxValue => max;

        /// <inheritdoc />
        public PrimitiveValue CurrentMaxValue(Architecture.Entities.ParameterContext context)
        {
            // When the parameter's value is a scalar record, the context supplies the limit, so
            // context must be non-null in that case. Otherwise the static MaxValue is used.
            return !(Parameter.Value is IScalarRecord) ? MaxValue : context.GetMaxValue(Parameter);
        }

        /// <inheritdoc />
        public PrimitiveValue CurrentMinValue(Architecture.Entities.ParameterContext context)
        {
            // Same rule as CurrentMaxValue, applied to the lower limit.
            return !(Parameter.Value is IScalarRecord) ? MinValue : context.GetMinValue(Parameter);
        }

        /// <inheritdoc />
        public bool IsCurrentValueValid(out ValidationResult validationResult)
        {
            // The stored value makes a round trip: Value converts it to the display unit, and
            // IsValid restores it before comparing.
            return IsValid(Value, out validationResult);
        }

        /// <inheritdoc />
        public int NumberOfDecimals => AutoConvertUnitInfo().NumberOfDecimals;

        internal int DefaultNumberOfDecimals => numberOfDecimals;

        private UnitInfo AutoConvertUnitInfo()
        {
            return AutoConverter.GetUnitInfo(numberOfDecimals, DefaultUnit);
        }

        /// <inheritdoc />
        public void SetValue(double[] doubles)
        {
            // Replaces the whole storage array through the storage. The change flag is not touched
            // here.
            storage.CreateInitialStorage(doubles);
        }

        internal void SetIndex(int index)
        {
            // Points the record at another slot in the same storage without moving any data.
            arrayIndex = index;
        }

        /// <inheritdoc />
        public double[] DataArray => storage.ValueArray;

        /// <inheritdoc />
        public Tea2Parameter Parameter
        {
            get => parameter;
            set
            {
                // Set-once: later assignments are ignored without error.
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
            // Writes the default-unit value in invariant culture together with the unit and
            // dimension ids. Reading DefaultValue throws when there is no value, and DefaultUnit
            // must be non-null.
            return new XElement(ParameterValue1_0.Elem.Scalar,
                new XElement(ParameterValue1_0.Elem.Value,
                    new XAttribute(ParameterValue1_0.Attr.unitGlobalDataRef, DefaultUnit.Id),
                    new XAttribute(ParameterValue1_0.Attr.unit, DefaultUnit.Caption),
                    new XAttribute(ParameterValue1_0.Attr.physicalDimensionDataRef, DefaultUnit.PhysicalDimension.Id), DefaultValue.ToString(CultureInfo.InvariantCulture)));
        }

        /// <inheritdoc />
        public void ImportValueItem(XElement item)
        {
            // Two element formats are accepted and are told apart by element name. The number is
            // parsed by XElement's explicit double conversion.
            if (item.Name.Equals(ParameterValue1_0.Elem.Scalar))
            {
                XElement valueElem = item.Element(ParameterValue1_0.Elem.Value);
                if (valueElem == null)
                {
                    throw new ArgumentOutOfRangeException($"Xml is not valid. Expected element {nameof(ParameterValue1_0.Elem.Value)}. Found: {item.Name.LocalName}");
                }

                // The exported number is already in the default unit, so it is stored without
                // unit restoring.
                DefaultValue = (double)valueElem;
                return;
            }

            // In the Tea2Plus format, the number is the element's own text in the display unit, so
            // it goes through Value, which converts it back.
            if (item.Name.Equals(Tea2Plus.ValueRecord.XmlDefinition.Value.Elem.Scalar))
            {
                Value = (double)item;
                return;
            }

            throw new InvalidOperationException($"Trying to set Scalar from {item.Name.LocalName}");
        }

        /// <inheritdoc />
        public XElement ExportDefinitionItem()
        {
            // The definition export uses the raw default-unit limits and the byte width mapped to
            // an unsigned type name.
            return new XElement(DataDef1_0.Elem.Scalar,
                new XAttribute(DataDef1_0.Attr.datatype, GetXmlDataType(dataSize)),
                new XAttribute(DataDef1_0.Attr.minValue, min),
                new XAttribute(DataDef1_0.Attr.maxValue, max),
                new XAttribute(DataDef1_0.Attr.numberOfDecimals, numberOfDecimals),
                new XElement(DataDef1_0.Elem.Unit,
                    new XAttribute(DataDef1_0.Attr.globalDataRef, DefaultUnit.Id),
                    new XAttribute(DataDef1_0.Attr.physicalDimensionDataRef, DefaultUnit.PhysicalDimension.Id)));
        }

        /// <inheritdoc />
        public System.Collections.Generic.IEnumerable<XElement> ExportGlobalObjectsFromRecord()
        {
            var list = new System.Collections.Generic.List<XElement>();

            // Emits two elements: the unit, which refers to its physical dimension by id, and then
            // that dimension with its caption.
            list.Add(new XElement(GlbData1_0.Elem.Unit,
                    new XAttribute(GlbData1_0.Attr.id, DefaultUnit.Id),
                    new XElement(GlbData1_0.Elem.Name, DefaultUnit.Caption),
                    new XElement(GlbData1_0.Elem.PhysicalDimension, new XAttribute(GlbData1_0.Attr.globalDataRef, DefaultUnit.PhysicalDimension.Id))));

            list.Add(new XElement(GlbData1_0.Elem.PhysicalDimension,
                new XAttribute(GlbData1_0.Attr.id, DefaultUnit.PhysicalDimension.Id),
                new XElement(GlbData1_0.Elem.Name, DefaultUnit.PhysicalDimension.Caption)));

            return list;
        }

        private string GetXmlDataType(byte dataSize)
        {
            // Maps byte width to an unsigned XML type name; for example, 2 gives uint16. Widths
            // other than 1, 2, 4 and 8 throw ArgumentOutOfRangeException.
            switch (dataSize)
            {
                case 1:
                    return "uint8";

                case 2:
                    return "uint16";

                case 4:
                    return "uint32";

                case 8:
                    return "uint64";

                default:
                    throw new ArgumentOutOfRangeException(nameof(dataSize), dataSize, "Illegal data size.");
            }
        }
    }
}
