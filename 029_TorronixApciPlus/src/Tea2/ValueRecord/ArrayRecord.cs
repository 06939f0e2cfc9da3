/*
 * Represents a fixed-length array of numeric values of one type. All element data lives in one
 * DataStorage that is shared with a single ScalarRecord template. The template is bound to that
 * storage with index -1. The indexer and the enumerator hand out clones of the template that share
 * the storage and carry a real index, so reading or writing an element goes straight into this
 * array's storage. Definition equality compares the length and the element definition, while
 * value, change-tracking and XML import work go through the storage or the element views.
 */
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2.ValueRecord.XmlDefinition;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Tea2.ValueRecord;

internal sealed class ArrayRecord : ValueRecord, IArrayRecord, IHaveStorage
{
    /// <summary>
    /// Element count. Resize is the only method that changes it after construction, and it resizes
    /// the storage at the same time so the bounds check and the storage stay in step.
    /// </summary>
    private short size;
    /// <summary>
    /// Template element with index -1. The indexer never returns it directly; each access clones it
    /// instead.
    /// </summary>
    private readonly ScalarRecord elementType;

    /// <summary>
    /// Holds every element value and the changed state. The template and every element view share
    /// it, so writes through a view land here.
    /// </summary>
    private readonly DataStorage storage;

    /// <summary>
    /// Convenience constructor that allocates storage for size elements.
    /// </summary>
    public ArrayRecord(double min, double max, short size, Unit unit, byte dataSize, byte numerOfDecimals)
        : this(min, max, size, unit, dataSize, numerOfDecimals, new DataStorage(size))
    { }

    public ArrayRecord(double min, double max, short size, Unit unit, byte dataSize, byte numerOfDecimals, DataStorage storage)
    {
        // Element width in bytes must be 1, 2 or 4. Any other value throws before any field is
        // set.
        if (dataSize != 1 && dataSize != 2 && dataSize != 4)
            throw new InvalidOperationException("Illegal data size supplied from database");

        this.size = size;
        this.storage = storage;
        // Builds the template scalar from the range, width, unit and decimals, pointed at the
        // shared storage with index -1.
        elementType = new(
            min,
            max,
            dataSize,
            unit,
            numerOfDecimals,
            this.storage,
            -1
        );
    }

    /// <summary>
    /// Wraps an existing scalar definition with fresh storage for size elements.
    /// </summary>
    public ArrayRecord(ScalarRecord elementType, short size)
        : this(elementType, size, new DataStorage(size))
    {
    }

    private ArrayRecord(ScalarRecord elementType, short size, DataStorage dataStorage)
    {
        this.size = size;
        this.elementType = elementType;
        this.storage = dataStorage;
        // Rebinds the passed scalar to this array's storage and resets its index. The caller's
        // record is changed here and becomes the template.
        elementType.storage = storage;
        elementType.SetIndex(-1);
    }

    /// <summary>
    /// Used for calls through IEquatable&lt;IValueRecord&gt;. It compares the definitions and then
    /// the two storages as wholes, while the public Equals below compares element by element.
    /// </summary>
    bool IEquatable<IValueRecord>.Equals(IValueRecord other)
    {
        if ((other as ArrayRecord) is not ArrayRecord o)
            return false;
        return DefinitionEquals(o) && storage.Equals(o.storage);
    }

    /// <summary>
    /// An object that is not an IValueRecord becomes null here, and DefinitionEquals then returns
    /// false.
    /// </summary>
    public override bool Equals(object obj) => Equals(obj as IValueRecord);

    /// <summary>
    /// Once DefinitionEquals passes, other is an ArrayRecord of the same length. That makes the
    /// IArrayRecord cast non-null and lets both arrays be indexed with the same i.
    /// </summary>
    public bool Equals(IValueRecord other)
    {
        if (!DefinitionEquals(other))
            return false;
        IArrayRecord arrayOther = other as IArrayRecord;
        for (int i = 0; i < Size; i++)
        {
            if (!this[i].Equals(arrayOther[i]))
                return false;
        }
        return true;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(storage.GetHashCode(), elementType.GetHashCode());
    }
    /// <summary>
    /// Deep copy: clones the template and the storage, then rebinds the cloned template to the
    /// cloned storage with index -1. Later writes to the copy therefore never reach this instance's
    /// data.
    /// </summary>
    public object Clone()
    {
        var et = elementType.Clone() as ScalarRecord;
        var ds = storage.Clone() as DataStorage;
        et.storage = ds;
        et.SetIndex(-1);
        return new ArrayRecord(et, size, ds);
    }


    private Tea2Parameter? parameter;
    public Tea2Parameter Parameter
    {
        get => parameter;
        set
        {
            // Only the first non-null assignment takes effect, and later sets are ignored. The
            // value is also pushed down to the template.
            if (parameter is null)
            {
                parameter = value;
                elementType.Parameter = parameter;
            }
        }
    }

    public RecordType RecordType => RecordType.Array;

    public bool IsPrimitive => false;

    public bool IsStruct => false;

    public bool IsArray => true;

    public bool IsMatrix => false;

    public bool IsAxis => false;

    public bool IsBitField => false;

    public bool IsBlob => false;

    public bool HasValue => storage.HasValue;

    public bool IsValueChanged
    {
        get
        {
            // Throws rather than returning false when nothing is stored, so callers should check
            // HasValue first.
            if (!storage.HasValue)
                throw new InvalidOperationException("The value record does not have a value.");
            return storage.IsAnyValueChanged();
        }
    }

    public void ResetValueChanged()
    {
        // Passing false clears the changed state in the storage; SetValueChanged below passes true
        // to set it for all values.
        storage.ResetAllChanged(false);
    }

    public void SetValueChanged()
    {
        storage.ResetAllChanged(true);
    }

    /// <summary>
    /// Structural match only: same length and equal element definitions, with stored values
    /// ignored. Anything that is not an ArrayRecord gives false.
    /// </summary>
    public bool DefinitionEquals(IValueRecord other)
    {
        if ((other as ArrayRecord) is not ArrayRecord o)
            return false;
        return size == o.size && elementType.DefinitionEquals(o.elementType);
    }

    /// <summary>
    /// Total byte size is element width times count; for example, 2-byte elements with size 10 give
    /// 20.
    /// </summary>
    public int DataSize => elementType.DataSize * size;

    /// <summary>
    /// Updates the count and the storage together, so the indexer's bounds check matches the
    /// resized storage.
    /// </summary>
    internal void Resize(byte newSize)
    {
        size = newSize;
        storage.ResizeStorage(newSize);
    }

    public IEnumerator<IValueRecord> GetEnumerator() => new ArrayRecordEnumerator(this);

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

    public IValueRecord ElementType => elementType;

    public int Size => size;

    /// <summary>
    /// Each access returns a new view: a clone of the template that shares this storage and has its
    /// index set. Valid indexes run from 0 to size-1; anything else throws
    /// IndexOutOfRangeException.
    /// </summary>
    public IValueRecord this[int index]
    {
        get
        {
            if (index < 0 || index >= size)
                throw new IndexOutOfRangeException("Index out of range for array!");
            var result = elementType.CloneWithSameStorage();
            result.SetIndex(index);
            return result;
        }
    }

    public IValueRecord Element(int index) => this[index];

    public PrimitiveArray AsPrimitiveArray
    {
        get
        {
            // A stored value is required. Each stored double is converted to a PrimitiveValue
            // through AutoConverter, using the element's default unit.
            if (!HasValue)
                throw new InvalidOperationException("ArrayRecord must have value to be read as PrimitiveArray.");
            double[] values = storage.ValueArray;
            var eType = ElementType;
            if (eType is ScalarRecord st)
                return (PrimitiveValue[])[.. values.Select((v) => AutoConverter.Convert((PrimitiveValue)v, st.DefaultUnit))];
            return values;
        }
    }

    public string AxisParameterCode => null;

    public void SetValue(double[] values)
    {
        // Replaces the stored values with the given array through the storage's initial-storage
        // call.
        storage.CreateInitialStorage(values);
    }

    public double[] DataArray => storage.ValueArray;

    #region Export/Import
    public System.Xml.Linq.XElement ExportValueItem(bool useDefaultCaptions)
    {
        throw new NotSupportedException("ExportValueItem with Default Captions is not supported by TEA2, use the ExportValueItem() instead.");
    }

    /// <summary>
    /// Writes one ArrayElement, Scalar, Value chain for each stored double. Each Value carries the
    /// element's default unit caption, unit id and physical dimension id as attributes, with the
    /// number as its text.
    /// </summary>
    public System.Xml.Linq.XElement ExportValueItem()
    {
        System.Xml.Linq.XElement elem =
        new(
            ParameterValue1_0.Elem.Array
        );
        var array = DataArray.ToArray();

        foreach (var item in array)
        {
            elem.Add(
                new System.Xml.Linq.XElement(
                    ParameterValue1_0.Elem.ArrayElement,
                    new System.Xml.Linq.XElement(
                        ParameterValue1_0.Elem.Scalar,
                        new System.Xml.Linq.XElement(
                            ParameterValue1_0.Elem.Value,
                            new System.Xml.Linq.XAttribute(ParameterValue1_0.Attr.unit, elementType.DefaultUnit.Caption),
                            new System.Xml.Linq.XAttribute(ParameterValue1_0.Attr.unitGlobalDataRef, elementType.DefaultUnit.Id),
                            new System.Xml.Linq.XAttribute(ParameterValue1_0.Attr.physicalDimensionDataRef, elementType.DefaultUnit.PhysicalDimension.Id),
                            item
                        )
                    )
                )
            );
        }
        return elem;
    }
    public void ImportValueItem(System.Xml.Linq.XElement item)
    {
        // The element name must be Array, and the number of ArrayElement children must equal size
        // exactly; otherwise it throws before any value is written.
        if (!item.Name.Equals(ParameterValue1_0.Elem.Array))
            throw new InvalidOperationException($"Tried to set Array from {item.Name.LocalName}");
        var arrayElements = item.Elements(ParameterValue1_0.Elem.ArrayElement);
        if (arrayElements.Count() != size)
            throw new InvalidOperationException("Number of elements in arrays are different");
        int i = 0;
        // Each ArrayElement must have exactly one child, or Single throws. That child is imported
        // through the element view for the same position, so values are written into this storage
        // in document order.
        foreach (var elem in arrayElements)
        {
            ((IImportExportParameterValueRecord)this[i++]).ImportValueItem(elem.Elements().Single());
        }
    }

    /// <summary>
    /// Definition form: an Array element with a length attribute and one ArrayElement holding the
    /// template's definition, since all elements share it.
    /// </summary>
    public System.Xml.Linq.XElement ExportDefinitionItem()
    {
        System.Xml.Linq.XElement elem =
        new(
            DataDef1_0.Elem.Array,
            new System.Xml.Linq.XAttribute(DataDef1_0.Attr.length, size)
        );

        elem.Add(
            new System.Xml.Linq.XElement(DataDef1_0.Elem.ArrayElement,
                elementType.ExportDefinitionItem()));

        return elem;
    }

    public IEnumerable<System.Xml.Linq.XElement> ExportGlobalObjectsFromRecord()
    {
        // Global objects come from the template alone.
        return elementType.ExportGlobalObjectsFromRecord();
    }
    #endregion
}
