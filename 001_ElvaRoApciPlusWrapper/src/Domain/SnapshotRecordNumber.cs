namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Snapshot record numbers; 0xFF selects every record.
    /// </summary>
    public enum SnapshotRecordNumber
    {
        /// <summary>
        /// Long term
        /// </summary>
        StoredWhenConfirmed = 0x10,
        /// <summary>
        /// Short term
        /// </summary>
        StoredAtPrefailed = 0x20,
        /// <summary>
        /// All requests every stored snapshot.
        /// </summary>
        All = 0xFF,
    }
}
