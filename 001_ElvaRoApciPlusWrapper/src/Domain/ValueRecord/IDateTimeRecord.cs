namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// A primitive record whose value is a date and time.
    /// </summary>
    public interface IDateTimeRecord : IPrimitiveRecord, IValueRecord
    {
    }
}
