/*
 * Base for matrix value records that view a range of a DataStorage starting at index and spanning
 * TotalSize slots, with the size computed by the derived class. Value presence, change flags and
 * the raw data array all go through that storage. Derived classes supply the shape through
 * TotalSize, NumberOfDimensions and DataSize, and decide through SetStorage how a storage is
 * attached. CreateStorage allocates a storage sized for the whole matrix, and SetIndex lets the
 * slot offset be assigned after construction.
 */
using System;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2.ValueRecord;

internal abstract class MatrixBase : IHaveStorage
{
    protected Int32 size;
    protected String? axisParameterCode;
    protected DataStorage storage;
    protected Int32 index = -1; // indicates that the index has not yet been assigned.

    protected MatrixBase(Int32 index, Int32 size, String? axisParameterCode, DataStorage storage)
    {
        this.size = size;
        this.axisParameterCode = axisParameterCode;
        this.storage = storage;
        this.index = index;
    }

    /// <summary>
    /// Allocates a DataStorage of TotalSize slots and passes it to the derived SetStorage.
    /// </summary>
    internal void CreateStorage()
    {
        Int32 size = TotalSize;
        SetStorage(new DataStorage(size));
    }

    public abstract void SetStorage(DataStorage storage);

    #region IValueRecord Members

    public abstract RecordType RecordType { get; }

    public Boolean IsPrimitive => false;

    public Boolean IsStruct => false;

    public Boolean IsArray => false;

    public Boolean IsMatrix => true;

    public Boolean IsBitField => false;

    public Boolean IsBlob => false;

    public abstract Boolean Equals(IValueRecord? other);
    #endregion

    #region IEquatable<MatrixBase> Members

    /// <summary>
    /// Two matrices are equal when they have the same index, size and axis code and their storages
    /// compare equal, so views at different offsets differ.
    /// </summary>
    public Boolean Equals(MatrixBase? other)
    {
        if (ReferenceEquals(null, other)) return false;
        if (ReferenceEquals(this, other)) return true;
        return other.index == index && other.size == size && Equals(other.axisParameterCode, axisParameterCode) && other.storage.Equals(storage);
    }

    #endregion

    #region Overrides

    public override Boolean Equals(Object? obj)
    {
        if (obj == null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        if (obj.GetType() != typeof (MatrixBase))
            return false;

        return Equals((MatrixBase)obj);
    }

    /// <summary>
    /// Combines the fields that Equals(MatrixBase) compares by multiplying by 397 and XOR-ing each
    /// one in; unchecked lets the multiplications wrap on overflow.
    /// </summary>
    public override Int32 GetHashCode()
    {
        unchecked
        {
            var hash = index;
            hash = hash*397 ^ size;
            hash = hash*397 ^ (axisParameterCode != null ? axisParameterCode.GetHashCode() : 0);
            hash = hash*397 ^ storage.GetHashCode();
            return hash;
        }
    }

    #endregion

    public Boolean HasValue => storage.HasValue;

    /// <summary>
    /// Throws when storage holds no value; otherwise checks the change flags over TotalSize slots
    /// starting at index.
    /// </summary>
    public Boolean IsValueChanged
    {
        get
        {
            if (!storage.HasValue)
                throw new InvalidOperationException("The value record does not have a value.");
            var size = TotalSize;
            return storage.IsAnyValueChanged(index, size);
        }
    }

    public abstract Boolean IsLeaf { get; }

    public String? AxisParameterCode => axisParameterCode;

    public Int32 Size => size;

    public void ResetValueChanged()
    {
        // Index 0 resets every flag in the storage; otherwise the range spans TotalSize slots
        // starting at index.
        if (index == 0)
            storage.ResetAllChanged(false);
        else
            storage.ResetChanged(index, TotalSize, false);
    }

    /// <summary>
    /// Mirrors ResetValueChanged but raises the flags instead of clearing them.
    /// </summary>
    public void SetValueChanged()
    {
        if (index == 0)
            storage.ResetAllChanged(true);
        else
            storage.ResetChanged(index, TotalSize, true);
    }

    /// <summary>
    /// Matches any IMatrixRecord with the same Size and axis code, where a null axis code matches
    /// only another null one; index and storage contents are not compared.
    /// </summary>
    public virtual Boolean DefinitionEquals(IValueRecord? other)
    {
        if (other is IMatrixRecord matrixBase)
        {
            if (axisParameterCode == null)
            {
                return Size.Equals(matrixBase.Size) && matrixBase.AxisParameterCode == null;
            }
            return Size.Equals(matrixBase.Size) && AxisParameterCode!.Equals(matrixBase.AxisParameterCode);
        }
        return false;
    }

    public abstract Int32 NumberOfDimensions { get; }

    public abstract Int32 TotalSize { get; }

    public abstract Int32 DataSize { get; }

    public Double[] DataArray => storage.ValueArray;

    /// <summary>
    /// Only initialises empty storage; when storage already holds a value, the array is ignored.
    /// </summary>
    public void SetValue(Double[] values)
    {
        if (!storage.HasValue)
            storage.CreateInitialStorage(values);
    }

    public abstract Object Clone();

    public abstract MatrixBase CloneWithSameStorage();

    public abstract MatrixBase Clone(DataStorage clone);

    public void SetIndex(Int32 i) => index = i;
}
