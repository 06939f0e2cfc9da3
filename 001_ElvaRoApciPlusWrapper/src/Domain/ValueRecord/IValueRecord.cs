namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// Base of the wrapper's value records: the domain mirror of the stack's value record.
    /// </summary>
    public interface IValueRecord
    {
        /// <summary>
        /// The kind of record.
        /// </summary>
        RecordType RecordType { get; }

        /// <summary>
        /// Size of the record's data in bytes.
        /// </summary>
        int DataSize { get; }
    }
}
