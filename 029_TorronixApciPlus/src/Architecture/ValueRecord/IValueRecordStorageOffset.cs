namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Provides the storage offset of a value record.
    /// </summary>
    public interface IValueRecordStorageOffset
    {
        /// <summary>
        /// Offset of the record in its storage.
        /// </summary>
        int RecordOffset { get; }
    }
}
