namespace Torronix.ApciPlus.Tea2Plus.Entities;

public enum SnapshotRecordNumber
{
    /// <summary>
    /// Snapshot record numbers.
    /// </summary>
    StoredWhenConfirmed = 0x10,
    StoredAtPrefailed = 0x20,
    /// <summary>
    /// Marks a request for every record only; never send it as a record number.
    /// </summary>
    All = 0xFF // Shall not be used in implementation, only to represent All in interface
}
