/*
 * Holds one scalar parameter value and its definition: a data type, a default unit and number of
 * decimals, a CompuMethod and optional internal min/max limits. Values are stored in internal
 * form; reading converts internal to physical through the CompuMethod and then to the current unit
 * through AutoConverter, and writing or validating runs the reverse path, restoring to the default
 * unit before applying the physical-to-internal formula. Validation casts the internal value to
 * the declared data type and checks it against the inclusive internal limits, mapping cast
 * exceptions to validation results. CompuMethod and unit must be set before
 * BuildParameterDefinition, and most conversion and export members dereference them. The record
 * also exports its definition, its unit, physical dimension and formulas, and its default value as
 * XML, and imports a default value from either of two value element formats.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition;
using ParameterValue1_0 = Torronix.ApciPlus.Tea2.ValueRecord.XmlDefinition.ParameterValue1_0;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord
{
    /// <summary>
    /// Value storage for scalar parameters.
    /// </summary>
    sealed class Tea2PlusScalarRecord : Tea2PlusPrimitiveRecord, IScalarRecord, INativeUnitScalarRecord
    {
        /// <summary>
        /// Limits are kept in internal (raw) form, not physical; null means that side is unbounded
        /// and ValidateMinMax skips it.
        /// </summary>
        private PrimitiveValue minValueInternal = null;
        private PrimitiveValue maxValueInternal = null;
        /// <summary>
        /// Default decimals and unit as defined by the value record; the public Unit and
        /// NumberOfDecimals getters pass both through AutoConverter, while DefaultUnit and
        /// DefaultNumberOfDecimals return them unchanged.
        /// </summary>
        private int numberOfDecimals = 0;
        private Unit unit;

        /// <summary>
        /// Creates an instance without a parent.
        /// </summary>
        public Tea2PlusScalarRecord() : base() { }

        /// <summary>
        /// Creates an instance with the specified parent.
        /// </summary>
        /// <param name="parent"></param>
        public Tea2PlusScalarRecord(Tea2PlusValueRecord parent) : base(parent) { }

        /// <summary>
        /// Gets the type of primitive in the ValueRecord.
        /// </summary>
        public override PrimitiveRecordType PrimitiveRecordType
        {
            get { return PrimitiveRecordType.Scalar; }
        }

        /// <summary>
        /// Gets whether the underlaying instance of IPrimtiveRecord is a ScalarRecord (true).
        /// </summary>
        public override bool IsScalar
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the CompuMethod used to convert the physical value to the internal value.
        /// </summary>
        public ICompuMethod CompuMethod { get; set; }

        /// <summary>
        /// Gets or sets the unit of the value.
        /// </summary>
        public Unit Unit
        {
            get
            {
                // Returns the unit chosen by AutoConverter for the stored default unit and
                // decimals, so it can differ from DefaultUnit; the setter stores the default unit
                // itself.
                return AutoConvertUnitInfo(numberOfDecimals, unit).Unit;
            }
            internal set
            {
                this.unit = value;
            }
        }

        /// <summary>
        /// Gets the default unit of the Parameter value - as defined in the underlying value record.
        /// </summary>
        internal Unit DefaultUnit
        {
            get
            {
                return this.unit;
            }
        }

        /// <summary>
        /// Internal function for setting min limit.
        /// </summary>
        /// <param name="value"></param>
        internal void SetInternalMinValue(PrimitiveValue value)
        {
            // Stored as given, with no conversion, so the caller must pass the limit already in
            // internal form.
            minValueInternal = value;
        }

        /// <summary>
        /// Gets the internal minimum value.
        /// </summary>
        public PrimitiveValue getInternalMinValue()
        {
            return minValueInternal;
        }

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        public PrimitiveValue MinValue
        {
            // Converts the internal limit to physical through the CompuMethod and then into the
            // current unit, the same path the Value getter uses, so limits and values are shown on
            // the same scale.
            get { return GetValueInCurrentUnit(this.minValueInternal); }
        }

        /// <summary>
        /// Internal function for setting max limit.
        /// </summary>
        /// <param name="value"></param>
        internal void SetInternalMaxValue(PrimitiveValue value)
        {
            maxValueInternal = value;
        }

        /// <summary>
        /// Gets the internal maximum value.
        /// </summary>
        public PrimitiveValue getInternalMaxValue()
        {
            return maxValueInternal;
        }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        public PrimitiveValue MaxValue
        {
            get { return GetValueInCurrentUnit(this.maxValueInternal); }
        }

        /// <summary>
        /// Gets the current maximum value. For scalar parameters it is taken from the context.
        /// </summary>
        /// <param name="context">The context used to compute the limit.</param>
        public PrimitiveValue CurrentMaxValue(ParameterContext context)
        {
            // A non-scalar owning value falls back to the static MaxValue; for a scalar the
            // context computes the limit, so Parameter must be set before calling.
            if (!(Parameter.Value is IScalarRecord))
                return MaxValue;
            else
                return context.GetMaxValue(Parameter);
        }

        /// <summary>
        /// Gets the current minimum value. For scalar parameters it is taken from the context.
        /// </summary>
        /// <param name="context">The context used to compute the limit.</param>
        public PrimitiveValue CurrentMinValue(ParameterContext context)
        {
            // Mirrors CurrentMaxValue: the static MinValue is used unless the owning parameter's
            // value is a scalar record, in which case the context decides.
            if (!(Parameter.Value is IScalarRecord))
                return MinValue;
            else
                return context.GetMinValue(Parameter);
        }

        /// <summary>
        /// Gets the number of decimals of the value.
        /// </summary>
        public int NumberOfDecimals
        {
            get
            {
                // Uses the same AutoConverter lookup as the Unit getter, so the displayed decimals
                // always match the displayed unit.
                return AutoConvertUnitInfo(this.numberOfDecimals, unit).NumberOfDecimals;
            }
            internal set
            {
                numberOfDecimals = value;
            }
        }

        /// <summary>
        /// Gets the default number of decimals of the value - this value is defined in the underlying value record.
        /// </summary>
        public int DefaultNumberOfDecimals
        {
            get { return this.numberOfDecimals; }
        }

        /// <summary>
        /// Unit and NumberOfDecimals both derive from this single lookup on the default decimals
        /// and unit, which keeps them consistent.
        /// </summary>
        private static UnitInfo AutoConvertUnitInfo(int _numberOfDecimals, Unit _unit)
        {
            return AutoConverter.GetUnitInfo(_numberOfDecimals, _unit);
        }

        /// <summary>
        /// The data type of the value.
        /// </summary>
        public override PrimitiveDataType PrimitiveDataType
        {
            get
            {
                return base.PrimitiveDataType;
            }
            set
            {
                // Boolean and the three string encodings are rejected; every other type, including
                // None, is accepted here, although ConvertedValue and the XML type mapping later
                // throw for None.
                switch (value)
                {
                    case PrimitiveDataType.boolean:
                    case PrimitiveDataType.iso8859_1:
                    case PrimitiveDataType.utf16:
                    case PrimitiveDataType.utf8:
                        throw new ArgumentException("Scalar records can't be boolean or string.");
                    default:
                        base.PrimitiveDataType = value;
                        break;
                }

            }
        }

        public bool IsCurrentValueValid(out ValidationResult validationResult)
        {
            // base.Value is already internal, so it goes straight to the min/max check without the
            // unit and CompuMethod conversion that IsValid applies.
            return IsValueValid(base.Value, out validationResult);
        }

        public override bool IsValid(PrimitiveValue value, out ValidationResult validationResult)
        {
            // Null is reported as NullReference before any conversion is attempted.
            if (value == null)
            {
                validationResult = ValidationResult.NullReference;
                return false;
            }
            // Follows the same path as the Value setter, current unit to default unit to internal,
            // so the check applies to exactly what would be stored.
            PrimitiveValue valueInDefaultUnit = AutoConverter.Restore(value, unit);
            PrimitiveValue internalValue = this.CompuMethod.PhysicalToInternalFormula.Compute(valueInDefaultUnit);
            return IsValueValid(internalValue, out validationResult);
        }

        /// <summary>
        /// Casts the internal value to the CLR type of the declared data type so comparisons happen
        /// in that type's range; IsValueValid expects these casts to raise OverflowException or
        /// FormatException for values that do not fit.
        /// </summary>
        private PrimitiveValue ConvertedValue(PrimitiveValue primitiveValue)
        {
            switch (this.PrimitiveDataType)
            {
                case PrimitiveDataType.uInt8: return (Byte)primitiveValue;
                case PrimitiveDataType.uInt16: return (UInt16)primitiveValue;
                case PrimitiveDataType.uInt32: return (UInt32)primitiveValue;
                case PrimitiveDataType.uInt64: return (UInt64)primitiveValue;
                case PrimitiveDataType.sInt8: return (SByte)primitiveValue;
                case PrimitiveDataType.sInt16: return (Int16)primitiveValue;
                case PrimitiveDataType.sInt32: return (Int32)primitiveValue;
                case PrimitiveDataType.sInt64: return (Int64)primitiveValue;
                case PrimitiveDataType.float32: return (Single)primitiveValue;
                case PrimitiveDataType.float64: return (Double)primitiveValue;
            }
            // Reached for None or any type not listed; this exception is not caught by
            // IsValueValid and propagates to the caller.
            throw new InvalidOperationException("Invalid state");
        }

        private bool IsValueValid(PrimitiveValue internalValue, out ValidationResult validationResult)
        {
            try
            {
                // The value and both limits pass through ConvertedValue, so comparisons happen in
                // the declared type; for example, a uInt8 record given internal 300 should end in
                // the Overflow result when the Byte cast overflows.
                validationResult = this.ValidateMinMax(ConvertedValue(internalValue));
            }
            catch (OverflowException)
            {
                validationResult = ValidationResult.Overflow;
                return false;
            }
            catch (FormatException)
            {
                validationResult = ValidationResult.InvalidFormat;
                return false;
            }

            // The out parameter carries the specific result, such as MinValueExceeded, while the
            // return value is true only for OK.
            return validationResult == ValidationResult.OK;
        }


        public override bool IsValid(PrimitiveValue newValue, ParameterContext context, out ValidationResult validationResult)
        {
            // The context takes over only when one is given and the parameter is not complex,
            // keyed by the parameter's Id code; otherwise the record's own limits apply, and
            // Parameter must be set for the context check.
            if (context != null && !this.Parameter.IsComplex)
                return context.IsValid(this.Parameter.Id.Code, newValue, out validationResult);
            else
                return IsValid(newValue, out validationResult);
        }

        /// <summary>
        /// Validates a value, typically before setting it.
        /// </summary>
        /// <param name="value">The value to be validated</param>
        /// <returns>The result of the validation</returns>
        private ValidationResult ValidateMinMax(PrimitiveValue value)
        {
            // Both bounds are inclusive; with internal limits 10 and 200, the value 10 passes and
            // 201 returns MaxValueExceeded. The min check runs first, and the negated form also
            // rejects any value for which the comparison yields false.
            if (minValueInternal != null)
            {
                if (!(value >= ConvertedValue(minValueInternal))) return ValidationResult.MinValueExceeded;
            }
            if (maxValueInternal != null)
            {
                if (!(value <= ConvertedValue(maxValueInternal))) return ValidationResult.MaxValueExceeded;
            }
            return ValidationResult.OK;
        }

        /// <summary>
        /// A functions to get the value, in the unit of the current UI culture, from the internal value.
        /// </summary>
        /// <param name="internalValue">The internal value.</param>
        /// <returns>a <see cref="PrimitiveValue"/> containing the converted value</returns>
        private PrimitiveValue GetValueInCurrentUnit(PrimitiveValue internalValue)
        {
            // Internal to physical by the CompuMethod in the default unit, then AutoConverter maps
            // that into the current unit.
            PrimitiveValue valueInDefaultUnit = GetPhysicalValue(internalValue);
            return AutoConverter.Convert(valueInDefaultUnit, unit);
        }

        /// <summary>
        /// Uses the set CompuMethod and computes the internal value based on the conversion of the physical value.
        /// </summary>
        /// <param name="value"><see cref="PrimitiveValue"/> containing the value entered by the user.</param>
        /// <returns>a <see cref="PrimitiveValue"/> containing the converted value, transformed to the internal
        /// value format using the CompuMethod</returns>
        private PrimitiveValue GetInternalValueFromCurrentUnit(PrimitiveValue value)
        {
            // Reverse of GetValueInCurrentUnit: undo the unit conversion first, then apply the
            // physical-to-internal formula; doing it in the other order would feed the formula a
            // value in the wrong unit.
            PrimitiveValue valueInDefaultUnit = AutoConverter.Restore(value, unit);
            return GetInternalValue(valueInDefaultUnit);
        }

        private PrimitiveValue GetInternalValue(PrimitiveValue valueInDefaultUnit)
        {
            return this.CompuMethod.PhysicalToInternalFormula.Compute(valueInDefaultUnit);
        }


        /// <summary>
        /// Gets or sets the value of the record. Uses the set CompuMethod to convert the internal value to the
        /// physical value and the unit to make sure the UI sees the value in the correct unit.
        /// </summary>
        public override PrimitiveValue Value
        {
            get
            {
                // Storage holds the internal value; the getter returns it physical in the current
                // unit, and the setter runs the reverse conversion, so a value written and read
                // back passes through both formulas.
                return GetValueInCurrentUnit(base.Value);
            }
            set
            {
                // Null is rejected here instead of being passed into the conversion formulas.
                if (value == null)
                    throw new ArgumentNullException("value", "Value cannot be null!");
                base.Value = GetInternalValueFromCurrentUnit(value);
            }
        }

        /// <summary>
        /// Shares the same storage as Value but works in the default unit, bypassing AutoConverter;
        /// it is what import and export use, and its setter has no null check.
        /// </summary>
        public PrimitiveValue DefaultValue
        {
            get { return GetPhysicalValue(base.Value); }
            internal set { base.Value = GetInternalValue(value); }
        }

        /// <summary>
        /// Gets the physical value using the CompuMethod format to compute the value.
        /// </summary>
        /// <param name="internalValue"></param>
        /// <returns></returns>
        private PrimitiveValue GetPhysicalValue(PrimitiveValue internalValue)
        {
            // Dereferences CompuMethod, so any read of Value, DefaultValue, MinValue or MaxValue
            // needs it set first.
            return this.CompuMethod.InternalToPhysicalFormula.Compute(internalValue);
        }

        public override void BuildParameterDefinition()
        {
            // Both checks run before the base build, so an incomplete scalar definition fails here
            // instead of later during conversion or export.
            if (CompuMethod == null)
                throw new InvalidOperationException("CompuMethod not set for scalar!");
            if (unit == null)
                throw new InvalidOperationException("Unit not set for scalar!");
            base.BuildParameterDefinition();
        }

        /// <summary>
        /// Compares definitions only, not stored values, and uses the raw default unit and decimals
        /// rather than the auto-converted ones.
        /// </summary>
        public override bool DefinitionEquals(IValueRecord other)
        {
            if (!other.IsPrimitive) return false;

            var otherPrimitive = (IPrimitiveRecord)other;
            if (!otherPrimitive.IsScalar) return false;

            // Assumes any scalar primitive reaching this point is a Tea2PlusScalarRecord; another
            // IScalarRecord implementation would make this cast throw.
            Tea2PlusScalarRecord otherScalar = (Tea2PlusScalarRecord)otherPrimitive;
            if (this.PrimitiveDataType != otherScalar.PrimitiveDataType) return false;
            if (this.numberOfDecimals != otherScalar.numberOfDecimals) return false;
            if (!EqualsWithNull(this.unit, otherScalar.unit)) return false;
            if (!EqualsWithNull(this.CompuMethod, otherScalar.CompuMethod)) return false;
            if (!EqualsWithNull(this.minValueInternal, otherScalar.minValueInternal)) return false;
            if (!EqualsWithNull(this.maxValueInternal, otherScalar.maxValueInternal)) return false;
            return true;
        }

        public override bool Equals(object obj)
        {
            // Objects that are not value records are unequal; others are handed on as
            // IValueRecord.
            IValueRecord other = obj as IValueRecord;
            return other != null && Equals(other);
        }
        public override int GetHashCode()
        {
            // XOR of the definition fields with null treated as 0; numberOfDecimals is left out,
            // so records differing only in decimals share a hash, which is still consistent with
            // equality.
            return (int)PrimitiveDataType ^
                ((this.unit == null) ? 0 : this.unit.GetHashCode()) ^
                ((this.CompuMethod == null) ? 0 : this.CompuMethod.GetHashCode()) ^
                ((minValueInternal == null) ? 0 : minValueInternal.GetHashCode()) ^
                ((maxValueInternal == null) ? 0 : maxValueInternal.GetHashCode());
        }
        #region ICloneable Members

        internal override Tea2PlusValueRecord Clone(Tea2PlusValueRecord rootRecord)
        {
            // Copies the definition fields by reference, clears clonedRecord, then copies the
            // value storage relative to the given root record; the parent parameter is not carried
            // over.
            Tea2PlusScalarRecord record = new()
            {
                built = this.built,
                PrimitiveDataType = this.PrimitiveDataType,
                unit = this.unit,
                CompuMethod = this.CompuMethod,
                minValueInternal = this.minValueInternal,
                maxValueInternal = this.maxValueInternal,
                numberOfDecimals = this.numberOfDecimals,
                clonedRecord = null
            };
            record.CloneStorage(this, rootRecord);
            return record;
        }

        internal override object CloneWithSameStorage()
        {
            // Shares the same storage object and parameter, so value changes are visible through
            // both records. clonedRecord points back to the first record of the chain: a clone of
            // a clone keeps the original rather than pointing to the intermediate copy.
            Tea2PlusScalarRecord record = new()
            {
                storage = this.storage,
                built = this.built,
                PrimitiveDataType = this.PrimitiveDataType,
                unit = this.unit,
                CompuMethod = this.CompuMethod,
                minValueInternal = this.minValueInternal,
                maxValueInternal = this.maxValueInternal,
                numberOfDecimals = this.numberOfDecimals,
                clonedRecord = clonedRecord ?? this,
                parameter = this.parameter,
            };
            return record;
        }

        #endregion

        public override int DataSize
        {
            get
            {
                // Byte size of one value of the declared type; None and any unlisted type count as
                // 0.
                switch (PrimitiveDataType)
                {
                    case PrimitiveDataType.None: return 0;
                    case PrimitiveDataType.uInt8: return 1;
                    case PrimitiveDataType.uInt16: return 2;
                    case PrimitiveDataType.uInt32: return 4;
                    case PrimitiveDataType.uInt64: return 8;
                    case PrimitiveDataType.sInt8: return 1;
                    case PrimitiveDataType.sInt16: return 2;
                    case PrimitiveDataType.sInt32: return 4;
                    case PrimitiveDataType.sInt64: return 8;
                    case PrimitiveDataType.float32: return 4;
                    case PrimitiveDataType.float64: return 8;
                    default:
                        return 0;
                }
            }
        }

        public override Tea2PlusParameter Parameter
        {
            get
            {
                return parameter;
            }
            set
            {
                // The parameter can be assigned only once; later assignments are ignored without
                // error.
                if (Parameter == null)
                {
                    parameter = value;
                }
            }
        }

        public override System.Xml.Linq.XElement ExportDefinitionItem(XmlVersion dataDefinitionVersion)
        {
            // Needs CompuMethod, unit and both limits set. The limits are written in internal
            // form, and each formula is written as a reference by Id plus its named constants.
            NamespaceAppender ns = new(dataDefinitionVersion.Namespace);

            var internalToPhys = new XElement(ns.Get("InternalToPhys"),
                new XAttribute(DataDef1_2.Attr.globalDataRef, CompuMethod.InternalToPhysicalFormula.Id));
            foreach (var v in CompuMethod.InternalToPhysicalFormula.FormulaConstants)
            {
                internalToPhys.Add(new XElement(ns.Get("Constant"),
                    new XAttribute(DataDef1_2.Attr.constantName, v.Key),
                    new XAttribute(DataDef1_2.Attr.value, v.Value)));
            }

            var physToInternal = new XElement(ns.Get("PhysToInternal"),
                new XAttribute(DataDef1_2.Attr.globalDataRef, CompuMethod.PhysicalToInternalFormula.Id));
            foreach (var v in CompuMethod.PhysicalToInternalFormula.FormulaConstants)
            {
                physToInternal.Add(new XElement(ns.Get("Constant"),
                    new XAttribute(DataDef1_2.Attr.constantName, v.Key),
                    new XAttribute(DataDef1_2.Attr.value, v.Value)));
            }

            return new XElement(ns.Get("Scalar"),
                new XAttribute(DataDef1_2.Attr.datatype, PrimitiveDataTypeToXmlString(PrimitiveDataType)),
                new XAttribute(DataDef1_2.Attr.minValue, getInternalMinValue().ToString()),
                new XAttribute(DataDef1_2.Attr.maxValue, getInternalMaxValue().ToString()),
                new XAttribute(DataDef1_2.Attr.numberOfDecimals, numberOfDecimals.ToString()),
                new XElement(ns.Get("Unit"), new XAttribute(DataDef1_2.Attr.globalDataRef, unit.Id)),
                new XElement(ns.Get("CompuMethod"), internalToPhys, physToInternal));
        }

        public override IEnumerable<XElement> ExportGlobalObjectsFromRecord()
        {
            // Exactly four elements, in this order: unit, physical dimension, internal-to-physical
            // formula, physical-to-internal formula.
            var list = new List<XElement>() { GetUnitXml(), GetQuantityXml() };
            list.AddRange(GetFormulasXml());
            return list;
        }

        private IEnumerable<XElement> GetFormulasXml()
        {
            return new List<XElement>()
            {
                GetFormula( CompuMethod.InternalToPhysicalFormula ),
                GetFormula( CompuMethod.PhysicalToInternalFormula )
            };
        }

        private XElement GetFormula(ICompuMethodFormula formula)
        {
            // The formula is described by an outer Formula element carrying the id and a fixed
            // version, an inner Formula element holding the expression text, and the category.
            return new XElement(GlbData1_3.Elem.Formula,
                new XAttribute(GlbData1_3.Attr.id, formula.Id),
                new XAttribute(GlbData1_3.Attr.version, "1.0"),
                new XElement(GlbData1_3.Elem.Formula, formula.Expression),
                new XElement(GlbData1_3.Elem.Category, formula.Category.ToString())
                );
        }

        private XElement GetQuantityXml()
        {
            // Describes the unit's physical dimension, the same Id that GetUnitXml references
            // through its PhysicalDimension element.
            return new XElement(GlbData1_3.Elem.PhysicalDimension,
                new XAttribute(GlbData1_3.Attr.id, unit.PhysicalDimension.Id),
                new XAttribute(GlbData1_3.Attr.version, "1.0"),
                new XElement(GlbData1_3.Elem.Name,
                    new XElement(GlbData1_3.Elem.CaptionRef, unit.PhysicalDimension.caption.CaptionRef),
                    new XElement(GlbData1_3.Elem.Caption, unit.PhysicalDimension.Caption)));
        }

        private XElement GetUnitXml()
        {
            // Writes the unit's SI offset, factor and inversion flag and its delta decimals
            // together with a reference to its physical dimension; UnitGroup is written as an
            // empty element.
            return new XElement(GlbData1_3.Elem.Unit,
                    new XAttribute(GlbData1_3.Attr.id, unit.Id),
                    new XAttribute(GlbData1_3.Attr.version, "1.0"),
                    new XElement(GlbData1_3.Elem.Name,
                    new XElement(GlbData1_3.Elem.CaptionRef, unit.caption.CaptionRef),
                    new XElement(GlbData1_3.Elem.Caption, unit.Caption)),
                    new XElement(GlbData1_3.Elem.OffsetSIToUnit, unit.OffsetSIToUnit),
                    new XElement(GlbData1_3.Elem.FactorSIToUnit, unit.FactorSIToUnit),
                    new XElement(GlbData1_3.Elem.PhysicalDimension, new XAttribute(GlbData1_3.Attr.globalDataRef, unit.PhysicalDimension.Id)),
                    new XElement(GlbData1_3.Elem.InvertCalculationSIToUnit, unit.InvertCalculationSIToUnit),
                    new XElement(GlbData1_3.Elem.UnitGroup),
                    new XElement(GlbData1_3.Elem.DeltaNumberOfDecimal, unit.DeltaNumberOfDecimals)
                    );
        }

        private string PrimitiveDataTypeToXmlString(PrimitiveDataType primitiveDataType)
        {
            switch (primitiveDataType)
            {
                // Unsigned types keep a "uint" prefix while signed ones drop theirs, so sInt8
                // becomes "int8"; None or any unlisted type throws.
                case PrimitiveDataType.uInt8: return "uint8";
                case PrimitiveDataType.uInt16: return "uint16";
                case PrimitiveDataType.uInt32: return "uint32";
                case PrimitiveDataType.uInt64: return "uint64";
                case PrimitiveDataType.sInt8: return "int8";
                case PrimitiveDataType.sInt16: return "int16";
                case PrimitiveDataType.sInt32: return "int32";
                case PrimitiveDataType.sInt64: return "int64";
                case PrimitiveDataType.float32: return "float32";
                case PrimitiveDataType.float64: return "float64";
            }
            throw new ArgumentOutOfRangeException("primitiveDataType");
        }

        public override void ImportValueItem(XElement Item)
        {
            switch (Item.Name)
            {
                // Two element names are accepted, the Tea2Plus value Scalar and the older
                // ParameterValue 1.0 Scalar; any other name throws.
                case var _ when Item.Name.Equals(XmlDefinition.Value.Elem.Scalar):
                    {
                        if (this.CompuMethod is not IdenticalCompuMethod)
                        {
                            // With a converting CompuMethod the element text is read as a physical
                            // double, and the DefaultValue setter turns it into the internal
                            // value.
                            DefaultValue = (double)Item;
                        }
                        else
                        {
                            // With an identical CompuMethod the text is parsed in the declared
                            // type, so integer values are not routed through double.
                            switch (PrimitiveDataType)
                            {
                                // XElement has no direct byte or short conversion, so 8- and
                                // 16-bit values are parsed as uint or int first and then narrowed.
                                case PrimitiveDataType.uInt8: DefaultValue = (Byte)(uint)Item; break;
                                case PrimitiveDataType.uInt16: DefaultValue = (UInt16)(uint)Item; break;
                                case PrimitiveDataType.uInt32: DefaultValue = (UInt32)Item; break;
                                case PrimitiveDataType.uInt64: DefaultValue = (UInt64)Item; break;
                                case PrimitiveDataType.sInt8: DefaultValue = (SByte)(int)Item; break;
                                case PrimitiveDataType.sInt16: DefaultValue = (Int16)(int)Item; break;
                                case PrimitiveDataType.sInt32: DefaultValue = (Int32)Item; break;
                                case PrimitiveDataType.sInt64: DefaultValue = (Int64)Item; break;
                                case PrimitiveDataType.float32: DefaultValue = (Single)Item; break;
                                case PrimitiveDataType.float64: DefaultValue = (Double)Item; break;
                                default:
                                    throw new NotSupportedException(String.Format("The ScalarRecord has an unsupported PrimitiveDataType ({0})", PrimitiveDataType));
                            }
                        }
                    }
                    break;
                case var _ when Item.Name.Equals(ParameterValue1_0.Elem.Scalar):
                    {
                        XElement ValueElement = Item.Element(ParameterValue1_0.Elem.Value);
                        // The older format keeps the number in a child Value element, which must
                        // be present.
                        if (ValueElement == null) { throw new ArgumentOutOfRangeException(String.Format("Xml is not valid. Expected element Value. Found: {0}", Item.Name.LocalName)); }
                        // Always read as a physical double, whatever the CompuMethod, and
                        // converted to internal by the DefaultValue setter.
                        DefaultValue = (double)ValueElement;
                    }
                    break;
                default:
                    {
                        throw new InvalidOperationException(String.Format("Trying to set Scalar from {0}", Item.Name.LocalName));
                    }
            }
        }

        public override XElement ExportValueItem(bool useDefaultCaptions)
        {
            // Exports the default-unit physical value in invariant culture, together with the
            // unit's id and caption, so the output does not depend on the current unit or culture.
            return new XElement(XmlDefinition.Value.Elem.Scalar,
                new XAttribute(XmlDefinition.Value.Attr.unitGlobalDataRef, unit.Id),
                new XAttribute(XmlDefinition.Value.Attr.unit, unit.caption.ToString(useDefaultCaptions)),
                DefaultValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public override XElement ExportValueItem()
        {
            // Uses non-default captions for the unit.
            return ExportValueItem(false);
        }
    }
}
