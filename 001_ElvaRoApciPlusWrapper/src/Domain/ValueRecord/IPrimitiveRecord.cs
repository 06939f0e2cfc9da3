namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// A record holding one primitive value (enum, scalar, string, bool or date and time).
    /// </summary>
    public interface IPrimitiveRecord : IValueRecord
    {
        PrimitiveDataType PrimitiveDataType { get; }

        PrimitiveRecordType PrimitiveRecordType { get; }

        IPrimitiveValue Value { get; }
    }
}
