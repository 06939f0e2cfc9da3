namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Adds no members to IPrimitiveRecord; the type itself marks the record.
    /// </summary>
    public interface IDateTimeRecord
        : IPrimitiveRecord
    {
    }
}
