using Torronix.ApciPlus.Utilities;
using System;
using System.Linq;

namespace Torronix.ApciPlus.Tea2.ValueRecord;

/// <summary>
/// DataStorage class, holds values for a signality, either on its own or by a given Table
/// </summary>
internal class DataStorage : ICloneable, IEquatable<DataStorage>
{
    private int size;
    private double[] dataArray;
    private bool[] changed;
    private int? storedHashCode;

    /// <summary>
    /// Gets or sets the size.
    /// </summary>
    /// <value>The size.</value>
    public int Size { get => size;
        // Setters go through the guard with the cached hash, so a change after GetHashCode has run
        // is checked against that cached value.
        set => size = HashCodeHelper.Guard(storedHashCode, value);
    }
    
    /// <summary>
    /// Gets or sets the data array.
    /// </summary>
    /// <value>The data array.</value>
    public double[] DataArray {
        get => dataArray;
        set => dataArray = HashCodeHelper.Guard(storedHashCode, value);
    }

    /// <summary>
    /// Gets or sets the changed.
    /// </summary>
    /// <value>The changed.</value>
    public bool[] Changed {
        get => changed;
        set => changed = HashCodeHelper.Guard(storedHashCode, value);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataStorage" /> class.
    /// </summary>
    /// <param name="size">The size.</param>
    public DataStorage(int size)
    {
        Size = size;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DataStorage" /> class.
    /// With a size of 1.
    /// </summary>
    public DataStorage()
    {
        Size = 1;
    }

    /// <summary>
    /// Gets a value indicating whether this instance has value.
    /// </summary>
    /// <value><c>true</c> if this instance has value; otherwise, <c>false</c>.</value>
    public bool HasValue
    {
        get { return DataArray != null; }
    }

    /// <summary>
    /// Creates the initial storage.
    /// </summary>
    public void CreateInitialStorage()
    {
        if (!HasValue)
        {
            // Nothing happens if a value already exists, so calling this again keeps the current
            // data and the change flags.
            DataArray = new double[Size];
            Changed = new bool[Size];
        }
    }

    /// <summary>
    /// Resize storage, can only be done before storage is created.
    /// </summary>
    /// <param name="newSize">New size of storage.</param>
    internal void ResizeStorage(int newSize)
    {
        if (!HasValue)
        {
            Size = newSize;
        }
    }

    /// <summary>
    /// Creates the initial storage with double array
    /// </summary>
    public void CreateInitialStorage(double[] doubles)
    {
        if (doubles.Length != Size)
        {
            throw new InvalidOperationException(
                $"Initial storage must be initialized with array of same length as size. Size: {Size} doubles.Length: {doubles.Length}");
        }
        
        DataArray = doubles;
        // Replacing the data clears every change flag, so the new array counts as unchanged.
        Changed = new bool[Size];
    }

    /// <summary>
    /// Gets or sets the value array.
    /// </summary>
    /// <value>The value array.</value>
    public double[] ValueArray
    {
        get
        {
            return DataArray;
        }
        set
        {
            if (value.Length != Size)
            {
                throw new ArgumentException("New array must have same length as storage size.");
            }

            DataArray = value;
        }
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <param name="startBit">The start bit.</param>
    /// <param name="noOfBits">The no of bits.</param>
    /// <param name="isTable">if set to <c>true</c> [is table].</param>
    /// <returns></returns>
    public double GetValue(int startBit, int noOfBits, bool isTable)
    {
        ulong ulongValue = this.GetUlongValue(isTable);

        // The value is shifted right by startBit and only the low noOfBits bits are kept. For
        // example, 0xB4 with startBit 2 and noOfBits 3 gives 5.
        return (ulong)((long)(ulongValue >> startBit) & ~((long)-1 << noOfBits));
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <returns></returns>
    public ulong GetUlongValue(bool isTable)
    {
        if (isTable)
        {
            return this.GetUlongValue(this.DataArray);
        }
        return this.GetUlongValue(this.GetValue(0));
    }

    private ulong GetUlongValue(double doubleValue)
    {
        ulong ulongValue = (ulong)doubleValue;
        // A fractional or negative double fails this round-trip check, so only exact integers can
        // be read as bits.
        if (Math.Abs(doubleValue - ulongValue) > 0d)
        {
            throw new InvalidOperationException("Underlying value is not an integer.");
        }

        return ulongValue;
    }

    private ulong GetUlongValue(double[] doubleValues)
    {
        // Each slot must hold a whole byte value, because casting to byte drops fractions and
        // wraps values above 255.
        byte[] byteValues = doubleValues.Select(d => (byte)d).ToArray();
        for (int i = 0; i < byteValues.Length; ++i)
        {
            if (Math.Abs(this.DataArray[i] - byteValues[i]) > 0d)
            {
                throw new InvalidOperationException("Underlying value is not a byte.");
            }
        }

        // The final false is passed to the converter's byte-order setting, and the write path
        // reverses its MSB-first bytes to match that order.
        return BitConverterEx.ToUInt64(byteValues, 0, byteValues.Length, false);
    }

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns></returns>
    public double GetValue(int index)
    {
        if (index < 0) throw new InvalidOperationException("DataStorage with index < 0 is the root storage of an Array. No single value can be returned.");
        return DataArray[index];
    }

    /// <summary>
    /// Sets the value.
    /// </summary>
    /// <param name="startBit">The start bit.</param>
    /// <param name="noOfBits">The no of bits.</param>
    /// <param name="isTable">if set to <c>true</c> [is table].</param>
    /// <param name="value">The value.</param>
    public void SetValue(int startBit, int noOfBits, bool isTable, double value)
    {
        ulong ulongValue;
        ulong newUlongValue;
        int i;

        if (isTable)
        {
            ulongValue = this.GetUlongValue(this.DataArray);
            newUlongValue = this.CalculateNewValue(startBit, noOfBits, ulongValue, value);
            // All bytes are rewritten from the packed value, so a write to one member rebuilds the
            // whole table.
            this.DataArray = BitConverterEx.GetBytesMSBFirst(newUlongValue, this.DataArray.Length).Reverse().Select(b => (double)b).ToArray();
            for (i = 0; i < this.Changed.Length; ++i)
            {
                // Every byte's flag is raised when the packed value changed, not from whether
                // that single byte changed; a flag already raised stays raised.
                this.Changed[i] = this.Changed[i] || ulongValue != newUlongValue;
            }
            return;
        }

        ulongValue = this.GetUlongValue(this.GetValue(0));
        newUlongValue = this.CalculateNewValue(startBit, noOfBits, ulongValue, value);
        this.DataArray[0] = newUlongValue;
        this.Changed[0] = this.Changed[0] || ulongValue != newUlongValue;
    }

    private ulong CalculateNewValue(int startBit, int noOfBits, ulong currentUlongValue, double value)
    {
        // The mask keeps the low noOfBits bits. For example, noOfBits 3 gives 0b111, and startBit
        // 4 moves it to 0b1110000.
        ulong mask = ~(0xFFFFFFFFFFFFFFFF << noOfBits);
        ulong valueMask = mask << startBit;
        ulong ulongValue = (GetUlongValue(value) & mask) << startBit; ;

        // The first term sets every bit inside the field and keeps the rest. The second term then
        // clears the field bits the new value does not set, so bits outside the field are never
        // touched.
        return (currentUlongValue | valueMask) & (ulongValue | ~valueMask);
    }

    /// <summary>
    /// Sets the value.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="value">The value.</param>
    public void SetValue(int index, double value)
    {
        if (DataArray == null)
        {
            throw new InvalidOperationException("Must have value to be able to set value.");
        }

        // The change flag is only ever raised here, never cleared, so writing the old value back
        // leaves an earlier change still marked.
        if (!FloatingPointComparer.Approximates(DataArray[index], value))
        {
            Changed[index] = true;
        }

        DataArray[index] = value;
    }

    /// <summary>
    /// Determines whether [is any value changed].
    /// </summary>
    /// <returns><c>true</c> if [is any value changed]; otherwise, <c>false</c>.</returns>
    public bool IsAnyValueChanged()
    {
        if (Changed != null)
        {
            return Changed.Any(b => b);
        }

        return false;
    }

    /// <summary>
    /// Determines whether [is any value changed] [the specified index].
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="count">The count.</param>
    /// <returns><c>true</c> if [is any value changed] [the specified index]; otherwise, <c>false</c>.</returns>
    public bool IsAnyValueChanged(int index, int count)
    {
        if (Changed != null)
        {
            // The range checked starts at the slot at index and covers count slots.
            return Changed.Skip(index).Take(count).Any(b => b);
        }

        return false;
    }

    /// <summary>
    /// Determines whether [is value changed] [the specified index].
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns><c>true</c> if [is value changed] [the specified index]; otherwise, <c>false</c>.</returns>
    public bool IsValueChanged(int index)
    {
        return Changed != null && Changed[index];
    }
    
    #region ICloneable members

    public object Clone()
    {
        var storage = new DataStorage(Size);
        if (DataArray != null)
        {
            storage.DataArray = new double[Size];
            storage.Changed = new bool[Size];
            Array.Copy(DataArray, storage.DataArray, Size);
            Array.Copy(Changed, storage.Changed, Size);
        }

        return storage;
    }

    #endregion

    /// <summary>
    /// Resets all changed.
    /// </summary>
    /// <param name="valueChanged">if set to <c>true</c> [value changed].</param>
    public void ResetAllChanged(bool valueChanged)
    {
        if (Changed != null)
        {
            // A fresh array is assigned here instead of clearing in place, so the setter's hash
            // guard runs on the change.
            Changed = new bool[Size];

            if (valueChanged)
            {
                for (int i = 0; i < Size; ++i)
                {
                    Changed[i] = true;
                }
            }
        }
    }

    /// <summary>
    /// Resets the changed.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="valueChanged">if set to <c>true</c> [value changed].</param>
    public void ResetChanged(int index, bool valueChanged)
    {
        if (Changed != null)
        {
            Changed[index] = valueChanged;
        }
    }

    /// <summary>
    /// Resets the changed.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="count">The count.</param>
    /// <param name="valueChanged">if set to <c>true</c> [value changed].</param>
    public void ResetChanged(int index, int count, bool valueChanged)
    {
        for (var i = index; i < index + count; ++i)
        {
            Changed[i] = valueChanged;
        }
    }

    public double[] GetArray(int index, int count)
    {
        if (index + count - 1 >= this.Size) throw new ArgumentOutOfRangeException("The specified sub array is outside this storage.");
        var ret = new double[count];
        Array.Copy(this.DataArray, index, ret, 0, count);
        return ret;
    }

    public bool Equals(DataStorage other)
    {
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }


        return size == other.size && SequenceEquals(dataArray, other.dataArray) &&
               SequenceEquals(changed, other.Changed);
    }

    public override bool Equals(object? obj)
    {
        return obj is DataStorage other && Equals(other);
    }

    public override int GetHashCode()
    {
        // The hash is computed once and cached, which is why the property setters guard against
        // later changes.
        return storedHashCode ??=
            HashCode.Combine(size, dataArray.GetListHashCode(), changed.GetListHashCode());
    }
    
    internal static bool SequenceEquals<T> (T[] a, T[] b)
    {
        if (a == b) return true;
        if (a == null || b == null) return false;
        return ((ReadOnlySpan<T>)a).SequenceEqual(b);
    }
}
