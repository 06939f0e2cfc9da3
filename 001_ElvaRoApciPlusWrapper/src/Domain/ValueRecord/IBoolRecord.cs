namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// A primitive record whose value is a bool.
    /// </summary>
    public interface IBoolRecord : IPrimitiveRecord, IValueRecord
    {
    }
}
