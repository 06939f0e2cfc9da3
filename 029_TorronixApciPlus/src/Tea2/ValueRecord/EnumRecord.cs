/*
 * Wraps one enumerated value held in a DataStorage, either in slot 0 as a whole or in a bit range
 * inside it, together with the list of allowed EnumValue entries that map numeric values to Byte
 * codes and captions. Reads and writes go through the Value property. The caption, identifier and
 * value-export members all read Value, so storage must hold a value before they are used. The
 * lookup dictionaries are rebuilt from enumValueList on each access. Import and export translate
 * between the value and XML elements, and the definition and global-object exports are keyed by
 * code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2.ValueRecord.XmlDefinition;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using ValueDefinition = Torronix.ApciPlus.Tea2Plus.ValueRecord.XmlDefinition.Value;

namespace Torronix.ApciPlus.Tea2.ValueRecord;

internal sealed class EnumRecord : IEnumRecord, ValueRecord, IImportExportParameterValueRecord, IBitFieldMemberable
{
    /// <summary>
    /// Identifier returns this text when the current value matches no entry in enumValueList, and
    /// ExportValueItem compares against it to choose the code it writes.
    /// </summary>
    private const String InvalidEnumValueText = "_NO_IDENTIFIER_EXISTS_FOR_CURRENT_VALUE_";
    private readonly Byte dataSize;
    private readonly String enumName;
    private readonly List<EnumValue> enumValueList;
    private readonly Int32 code;
    /// <summary>
    /// Set only once, through the Parameter setter; any later assignment is ignored.
    /// </summary>
    private Tea2Parameter parameter = null!;
    internal DataStorage storage;
    private readonly Int32 startBit;
    private readonly Boolean isTable;
    /// <summary>
    /// When noOfBits equals this, the record uses the whole of slot 0 instead of a bit range;
    /// AreBitsUsed tests against it.
    /// </summary>
    private const Int32 BitsNotUsedIndicator = 0x7FFFFFFF;
    private readonly Int32 noOfBits = BitsNotUsedIndicator;

    /// <summary>
    /// Copies the signal's enum values into a new list and takes the defaults of the four-argument
    /// constructor.
    /// </summary>
    internal EnumRecord(IEnumSignalDetails enumDetails)
        : this(enumDetails.NumberOfBytes, enumDetails.EnumCaption, enumDetails.EnumValues.ToList(), enumDetails.EnumCode) {}

    /// <summary>
    /// Uses fresh storage, start bit 0, no bit range and no table, so the value lives in slot 0 of
    /// a storage owned by this record.
    /// </summary>
    public EnumRecord(Byte dataSize, String enumName, List<EnumValue> enumValueList, Int32 code)
        : this(dataSize, enumName, enumValueList, code, new DataStorage(), 0, BitsNotUsedIndicator, false) {}

    public EnumRecord(Byte dataSize, String enumName, List<EnumValue> enumValueList, Int32 code, DataStorage storage, Int32 startBit, Int32 noOfBits, Boolean isTable)
    {
        // We should not have any other data sizes.
        if (dataSize != sizeof(Byte) && dataSize != sizeof(UInt16) && dataSize != sizeof(UInt32))
            throw new InvalidOperationException("Illegal datasize supplied from database");
        this.dataSize = dataSize;
        this.enumName = enumName;
        this.enumValueList = enumValueList;
        this.code = code;
        this.storage = storage;
        this.startBit = startBit;
        this.noOfBits = noOfBits;
        this.isTable = isTable;
    }

    /// <summary>
    /// Records are equal when their definitions match and either both lack a value or both hold
    /// equal values. A null or non-EnumRecord argument already fails in DefinitionEquals, which is
    /// why other can be dereferenced after it.
    /// </summary>
    public Boolean Equals(EnumRecord? other)
    {
        if (!DefinitionEquals(other))
            return false;

        if (HasValue != other!.HasValue)
            return false;

        if (!HasValue) return true; // Neither have value.

        return Value.Equals(other.Value);
    }

    public Boolean Equals(IValueRecord? other)
    {
        return Equals(other as EnumRecord);
    }

    public override Boolean Equals(Object? obj)
    {
        return Equals(obj as EnumRecord);
    }

    /// <summary>
    /// Hashes only dataSize; Equals requires equal dataSize, so equal records always share a hash.
    /// </summary>
    public override Int32 GetHashCode()
    {
        return dataSize.GetHashCode();
    }

    /// <summary>
    /// Builds the copy through the four-argument constructor, then replaces its fresh storage with
    /// a clone of this storage and passes the same Parameter on.
    /// </summary>
    public Object Clone()
    {
        return new EnumRecord(dataSize, enumName, enumValueList, code)
        {
            storage = (DataStorage)storage.Clone(),
            Parameter = Parameter
        };
    }

    // The data type can contain different Tea2parameters. We let the ValueRecordBuilder assign, otherwise
    // defaultconstructed values such as output params will access their first occuring instance if they are
    // pointed to by several parameters.
    public Tea2Parameter Parameter
    {
        get => parameter;
        set
        {
            if (parameter == null)
                parameter = value;
        }
    }

    /// <summary>
    /// Keeps the definition and bit position but binds the copy to parentStorage, so it reads and
    /// writes the parent's data rather than its own.
    /// </summary>
    public IBitFieldMemberable Clone(DataStorage parentStorage)
    {
        return new EnumRecord(dataSize, enumName, enumValueList, code, parentStorage, startBit, noOfBits, isTable)
        {
            Parameter = Parameter
        };
    }

    public RecordType RecordType => RecordType.Primitive;

    public Boolean IsPrimitive => true;

    public Boolean IsStruct => false;

    public Boolean IsArray => false;

    public Boolean IsMatrix => false;

    public Boolean IsAxis => false;

    public Boolean IsBitField => false;

    public Boolean IsBlob => false;

    public Boolean HasValue => storage.HasValue;

    /// <summary>
    /// Change tracking always uses the flag at index 0, including for bit-field members.
    /// </summary>
    public Boolean IsValueChanged => storage.IsValueChanged(0);

    public void ResetValueChanged()
    {
        storage.ResetChanged(0, false);
    }

    public void SetValueChanged()
    {
        storage.ResetChanged(0, true);
    }

    /// <summary>
    /// Compares code, dataSize and enumName, then the value lists element by element in order using
    /// EnumValue.Equals, so the same entries in another order do not match.
    /// </summary>
    public Boolean DefinitionEquals(IValueRecord? other)
    {
        if (other is not EnumRecord enumRecord)
            return false;

        if (code != enumRecord.code)
            return false;

        if (dataSize != enumRecord.dataSize)
            return false;

        if (!Equals(enumName, enumRecord.enumName))
            return false;

        return enumValueList.SequenceEqual(enumRecord.enumValueList);
    }

    public Int32 DataSize => dataSize;

    public PrimitiveDataType PrimitiveDataType => PrimitiveDataType.float64;

    public PrimitiveRecordType PrimitiveRecordType => PrimitiveRecordType.Enum;

    public Boolean IsEnum => true;

    public Boolean IsScalar => false;

    public Boolean IsString => false;

    public Boolean IsBool => false;

    public Boolean IsDateTime => false;

    /// <summary>
    /// A numeric value must equal one of the entry values. Any other value is cast to String and
    /// must equal one of the Byte codes written as a decimal string; for example "3" passes when an
    /// entry has enumValueCode 3. Numeric misses report IllegalEnumValue and string misses report
    /// InvalidFormat.
    /// </summary>
    public Boolean IsValid(PrimitiveValue value, out ValidationResult validationResult)
    {
        if (value == null)
        {
            validationResult = ValidationResult.NullReference;
            return false;
        }

        if (value.IsNumericType)
        {
            // The dictionary is rebuilt on every call, and ToDictionary throws ArgumentException
            // if two entries share a value.
            if (EnumIdentifierAndCaptions.ContainsKey(value))
            {
                validationResult = ValidationResult.OK;
                return true;
            }
            validationResult = ValidationResult.IllegalEnumValue;
            return false;
        }

        if (EnumValuesByIdentifier.ContainsKey((String)value))
        {
            validationResult = ValidationResult.OK;
            return true;
        }

        validationResult = ValidationResult.InvalidFormat;
        return false;
    }

    public Boolean IsValid(PrimitiveValue value, ParameterContext context, out ValidationResult validationResult)
    {
        return IsValid(value, out validationResult);
    }

    private Boolean AreBitsUsed => noOfBits != BitsNotUsedIndicator;

    public PrimitiveValue Value
    {
        get
         {
             // With a bit range, the value is read from noOfBits bits starting at startBit;
             // otherwise it is the whole of slot 0.
             if (storage.HasValue)
                 return AreBitsUsed ? storage.GetValue(startBit, noOfBits, isTable) : storage.GetValue(0);
             throw new InvalidOperationException("This enum record does not have a value.");
         }
        set
        {
            // The first write allocates storage and flags the record as changed before the value
            // is stored; later writes leave the flag as it is.
            if (!storage.HasValue)
            {
                storage.CreateInitialStorage();
                SetValueChanged();
            }
            if (AreBitsUsed)
                storage.SetValue(startBit, noOfBits, isTable, (Double)value);
            else
                storage.SetValue(0, (Double)value);
        }
    }

    /// <summary>
    /// Throws through Value when storage is empty, and returns "##?" when the value has no matching
    /// entry.
    /// </summary>
    public String Caption => EnumIdentifierAndCaptions.TryGetValue(Value, out var idAndCaption) ? idAndCaption.Caption : "##?";

    public String DefaultCaption => EnumIdentifierAndCaptions.TryGetValue(Value, out var idAndCaption) ? idAndCaption.CaptionPropertyValue.DefaultValue : "##?";

    public IDictionary<PrimitiveValue, TextPropertyValue> EnumCaptions => enumValueList.ToDictionary(key => ((PrimitiveValue)key.value), val => new TextPropertyValue(val.caption));

    /// <summary>
    /// Scans enumValueList in order for the first entry whose value equals Value and returns that
    /// entry's Byte code as text.
    /// </summary>
    public string Identifier => enumValueList.FirstOrDefault(x => (PrimitiveValue)x.value == Value)?.enumValueCode.ToString() ?? InvalidEnumValueText;

    public IDictionary<PrimitiveValue, String> EnumIdentifiers => enumValueList.ToDictionary(k => ((PrimitiveValue)k.value), v => v.enumValueCode.ToString());

    public IDictionary<PrimitiveValue, IdentifierAndCaption> EnumIdentifierAndCaptions =>
        enumValueList.ToDictionary(key => ((PrimitiveValue)key.value),
            val => new IdentifierAndCaption(val.enumValueCode.ToString()!, new TextPropertyValue(val.caption)));

    /// <summary>
    /// Keys are the Byte codes as decimal strings, the form IsValid expects for string input;
    /// duplicate codes make ToDictionary throw.
    /// </summary>
    public IDictionary<String, PrimitiveValue> EnumValuesByIdentifier => enumValueList.ToDictionary(k => k.enumValueCode.ToString(), v => (PrimitiveValue)v.value);

    public TextPropertyValue Name => new TextPropertyValue(enumName);

    /// <summary>
    /// Fills storage directly from the array and, unlike the Value setter, never raises the change
    /// flag.
    /// </summary>
    public void SetValue(Double[] doubles)
    {
        storage.CreateInitialStorage(doubles);
    }

    public Double[] DataArray => storage.ValueArray;

    public XElement ExportValueItem(Boolean useDefaultCaptions)
    {
        throw new NotSupportedException("ExportValueItem with Default Captions is not supported by TEA2, use the ExportValueItem() instead.");
    }

    /// <summary>
    /// Writes the numeric value, the default caption and the identifier. When no entry matches, the
    /// code is written as 256, one past the largest Byte, so it cannot equal any real code.
    /// </summary>
    public XElement ExportValueItem()
    {
        return new XElement(ParameterValue1_0.Elem.Enum,
            new XElement(ParameterValue1_0.Elem.Value, Value.Value),
            new XElement(ParameterValue1_0.Elem.Name,
                new XElement(ParameterValue1_0.Elem.Caption, DefaultCaption),
                new XElement(ParameterValue1_0.Elem.EnumValueCode, Identifier == InvalidEnumValueText ? "256" : Identifier)))!;
    }

    /// <summary>
    /// Accepts four element kinds. Both Enum forms read their Value child as an integer, a Boolean
    /// element maps true to 1 and false to 0, and a Scalar element is read as an integer. Any other
    /// element throws, and a missing Value child or non-integer text makes the XElement conversion
    /// throw.
    /// </summary>
    public void ImportValueItem(XElement item)
    {
        if (item.Name.Equals(ParameterValue1_0.Elem.Enum))
        {
            Value = (Int32)item.Element(ParameterValue1_0.Elem.Value)!;
        }
        else if (item.Name.Equals(ValueDefinition.Elem.Enum))
        {
            Value = (Int32)item.Element(ValueDefinition.Elem.Value)!;
        }
        else if (item.Name.Equals(ValueDefinition.Elem.Boolean))
        {
            Value = (Boolean)item ? 1 : 0;
        }
        else if (item.Name.Equals(ValueDefinition.Elem.Scalar))
        {
            Value = (Int32)item;
        }
        else
        {
            throw new InvalidOperationException($"Tried to set EnumValue from {item.Name.LocalName}");
        }
    }

    public XElement ExportDefinitionItem()
    {
        return new XElement(DataDef1_0.Elem.Enum,
            new XAttribute(DataDef1_0.Attr.globalDataRef, code),
            new XAttribute(DataDef1_0.Attr.dataSize, dataSize));
    }

    /// <summary>
    /// Produces a single Enum element keyed by code. Its InternalToPhys child lists every entry in
    /// list order with its numeric value, Byte identifier and caption, and a Name element follows.
    /// </summary>
    public IEnumerable<XElement> ExportGlobalObjectsFromRecord()
    {
        var globalObject = new XElement(GlbData1_0.Elem.Enum, new XAttribute(GlbData1_0.Attr.id, code));
        var internalToPhys = new XElement(GlbData1_0.Elem.InternalToPhys);
        foreach (var enumValue in enumValueList)
        {
            var enumValItem = new XElement(GlbData1_0.Elem.EnumValue,
                new XAttribute(GlbData1_0.Attr.value, enumValue.value),
                new XElement(GlbData1_0.Elem.Text,
                    new XElement(GlbData1_0.Elem.Identifier, enumValue.enumValueCode),
                    new XElement(GlbData1_0.Elem.Caption, enumValue.caption)));
            internalToPhys.Add(enumValItem);
        }

        var nameElem = new XElement(GlbData1_0.Elem.Name, Name);
        globalObject.Add([internalToPhys, nameElem]);
        return [globalObject];
    }
}
