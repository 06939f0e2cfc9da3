using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// A primitive value of the given data type, typed by the value it holds.
/// </summary>
public class PrimitiveValue<T> : PrimitiveValue
{
    public PrimitiveValue(PrimitiveDataType dataType, T value)
    {
        Type = typeof(T);
        Value = value!;
        IsNumericType = dataType is >= PrimitiveDataType.uInt8 and <= PrimitiveDataType.sInt64 or PrimitiveDataType.float32 or PrimitiveDataType.float64;
    }
}
