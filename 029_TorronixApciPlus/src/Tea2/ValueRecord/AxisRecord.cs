/*
 * Represents an axis: a fixed-length run of scalar values tagged with an AxisType. It is laid out
 * like an array, with one ScalarRecord template bound to a shared DataStorage. Element access
 * clones the template with the same storage and a real index, so element reads and writes reach
 * the axis storage. Equality needs matching definitions and equal storage. Export and import map
 * each element to an AxisElement node, and the definition also records the axis type. The fields
 * are protected, so derived classes can reach them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2.ValueRecord.XmlDefinition;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Tea2.ValueRecord;

internal class AxisRecord : ValueRecord, IAxisRecord, IHaveStorage
{
    /// <summary>
    /// Element count, set only in the constructors.
    /// </summary>
    protected short size;
    protected readonly ScalarRecord elementType;

    /// <summary>
    /// Shared by the template and every element view returned by the indexer.
    /// </summary>
    protected DataStorage storage;

    /// <summary>
    /// Set once through Parameter. Unlike in ArrayRecord, it is not passed on to the template.
    /// </summary>
    private Tea2Parameter parameter;

    public AxisRecord(double min, double max, short size, Architecture.ValueRecord.Unit unit, byte dataSize, byte numberOfDecimals, AxisType type) : 
        this(min, max, size, unit, dataSize, numberOfDecimals, type, new DataStorage(size)) { }

    /// <summary>
    /// Builds the template from the range, unit, width and decimals, bound to the given storage
    /// with index -1.
    /// </summary>
    private AxisRecord(double min, double max, short size, Architecture.ValueRecord.Unit unit, byte dataSize, byte numberOfDecimals, AxisType type, DataStorage dataStorage)
    {
        this.size = size; 
        this.storage = dataStorage;
        
        elementType = new ScalarRecord(
            min,
            max,
            dataSize,
            unit,
            numberOfDecimals,
            dataStorage,
            -1
        );
        Axis = type;
    }
    public AxisRecord(ScalarRecord elementType, short size, AxisType type) : 
        this(elementType, size, type, new DataStorage(size))
    {
    }

    /// <summary>
    /// Rebinds the passed scalar to this axis's storage and resets its index to -1. The caller's
    /// record is changed here and becomes the template.
    /// </summary>
    private AxisRecord(ScalarRecord elementType, short size, AxisType type, DataStorage storage)
    {
        this.size = size;
        this.storage = storage;
        this.elementType = elementType;
        Axis = type;
        this.elementType.storage = this.storage;
        this.elementType.SetIndex(-1);
    }

    /// <summary>
    /// Requires the same length and element definition first. That guarantees other is an
    /// AxisRecord, so the cast is non-null; the values are then compared as whole storages.
    /// </summary>
    public bool Equals(IValueRecord other)
    {
        if (DefinitionEquals(other))
        {
            var rec = other as AxisRecord;
            return this.storage.Equals(rec.storage);
        }
        return false;
    }
    /// <summary>
    /// Rebuilds the template from the element's default min, max, unit, width and decimals instead
    /// of cloning it. It pairs the new template with a cloned storage, so the copy's values are
    /// independent of this axis.
    /// </summary>
    public object Clone()
    {
        return 
        new AxisRecord(
            (double)elementType.DefaultMinValue, 
            (double)elementType.DefaultMaxValue, 
            size, 
            elementType.DefaultUnit, 
            (byte)elementType.DataSize, 
            (byte)elementType.DefaultNumberOfDecimals, 
            Axis, 
            storage.Clone() as DataStorage
        );
    }


    public Tea2Parameter Parameter
    {
        get => parameter;
        set
        {
            // Only the first non-null assignment takes effect, and later sets are ignored.
            if (parameter is null)
            {
                parameter = value;
            }
        }
    }

    public RecordType RecordType => RecordType.Axis;

    public bool IsPrimitive => false;

    public bool IsStruct => false;

    public bool IsArray => false;

    public bool IsMatrix => false;

    public bool IsAxis => true;
    public bool IsBitField => false;
    public bool IsBlob => false;

    public bool HasValue => storage.HasValue;

    /// <summary>
    /// Throws when nothing is stored; otherwise reports whether any stored value has changed.
    /// </summary>
    public bool IsValueChanged => storage.HasValue ? storage.IsAnyValueChanged() : throw new InvalidOperationException("This record does not have a value.");

    public void ResetValueChanged()
    {
        // Passing false clears the changed state in the storage; SetValueChanged passes true to
        // set it.
        storage.ResetAllChanged(false);
    }
    public void SetValueChanged()
    {
        storage.ResetAllChanged(true);
    }

    /// <summary>
    /// Matches only another AxisRecord with the same length and element definition; stored values
    /// and the AxisType are not compared.
    /// </summary>
    public bool DefinitionEquals(IValueRecord other)
    {
        if ((other as AxisRecord) is not AxisRecord o)
            return false;
        return size == o.size && elementType.DefinitionEquals(o.elementType);
    }

    /// <summary>
    /// Byte size is count times element width; for example, 8 elements of 4 bytes give 32.
    /// </summary>
    public int DataSize => size * elementType.DataSize;

    /// <summary>
    /// ExportValueItem casts each element this enumerator yields to ScalarRecord.
    /// </summary>
    public IEnumerator<IScalarRecord> GetEnumerator() => new Torronix.ApciPlus.Architecture.ValueRecord.AxisRecordEnumerator(this);

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

    public IScalarRecord ElementType => elementType;

    public int Size => size;

    /// <summary>
    /// Each access returns a new view: a clone of the template that shares this storage and has its
    /// index set. Valid indexes run from 0 to size-1.
    /// </summary>
    public IScalarRecord this[int index]
    {
        get
        {
            if (index < 0 || index >= size)
                throw new IndexOutOfRangeException("Index out of range for axis!");
            var result = elementType.CloneWithSameStorage();
            result.SetIndex(index);
            return result;
        }
    }

    public IScalarRecord Element(int index) => this[index];

    public PrimitiveArray AsPrimitiveArray
    {
        get
        {
            // A stored value is required. Each double is converted through AutoConverter, using
            // the element's default unit.
            if (!HasValue)
                throw new InvalidOperationException("ArrayRecord must have value to be read as PrimitiveArray.");
            double[] values = storage.ValueArray;
            var eType = ElementType;
            if (eType is ScalarRecord st)
                return (PrimitiveValue[])[.. values.Select((v) => AutoConverter.Convert((PrimitiveValue)v, st.DefaultUnit))];
            return values;
        }
    }

    public AxisType Axis { get; }

    public void SetValue(double[] values)
    {
        // Replaces the stored values through the storage's initial-storage call.
        storage.CreateInitialStorage(values);
    }

    public double[] DataArray => storage.ValueArray;

    #region Export/Import
    public System.Xml.Linq.XElement ExportValueItem(bool useDefaultCaptions)
    {
        throw new NotSupportedException("ExportValueItem with Default Captions is not supported by TEA2, use the ExportValueItem() instead.");
    }

    /// <summary>
    /// Unlike ArrayRecord, each element exports its own value, and the result is wrapped in an
    /// AxisElement node. The Value format therefore follows ScalarRecord's export.
    /// </summary>
    public System.Xml.Linq.XElement ExportValueItem()
    {
        System.Xml.Linq.XElement elem =
        new(
            ParameterValue1_0.Elem.Axis
        );
        foreach (ScalarRecord item in this)
        {
            elem.Add(
               new System.Xml.Linq.XElement(
                   ParameterValue1_0.Elem.AxisElement,
                   item.ExportValueItem()));
        }
        return elem;
    }
    public void ImportValueItem(System.Xml.Linq.XElement item)
    {
        // The name must be Axis, and the number of AxisElement children must equal size, or it
        // throws before anything is written.
        if (!item.Name.Equals(ParameterValue1_0.Elem.Axis))
            throw new InvalidOperationException($"Tried to set Array from {item.Name.LocalName}");
        var arrayElements = item.Elements(ParameterValue1_0.Elem.AxisElement);
        if (arrayElements.Count() != size)
            throw new InvalidOperationException("Number of elements in arrays are different");
        int i = 0;
        // Each AxisElement must have exactly one child, or Single throws. That child is imported
        // through the element view for the same position, writing into this storage.
        foreach (var elem in arrayElements)
        {
            ((IImportExportParameterValueRecord)this[i++]).ImportValueItem(elem.Elements().Single());
        }
    }

    /// <summary>
    /// Definition form: length and AxisType name as attributes, plus one AxisElement holding the
    /// shared template definition.
    /// </summary>
    public System.Xml.Linq.XElement ExportDefinitionItem()
    {
        System.Xml.Linq.XElement elem =
        new(
            DataDef1_0.Elem.Axis,
            new System.Xml.Linq.XAttribute(DataDef1_0.Attr.length, size),
            new System.Xml.Linq.XAttribute(DataDef1_0.Attr.axis, Axis.ToString()));

        elem.Add(new System.Xml.Linq.XElement(
            DataDef1_0.Elem.AxisElement,
            elementType.ExportDefinitionItem()));

        return elem;
    }

    public IEnumerable<System.Xml.Linq.XElement> ExportGlobalObjectsFromRecord()
    {
        return elementType.ExportGlobalObjectsFromRecord();
    }
    #endregion
}
