using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.ValueRecord;

public interface IValueRecordSizeFromLayout : IValueRecord
{
    int StorageSize { get; }

    /// <summary>
    /// Works out the storage size from a data layout.
    /// </summary>
    int CalculateStorageSize(DataLayout dataLayout);

    /// <summary>
    /// Determines if the value record is at root level of a legacy raw parameter data value
    /// </summary>
    bool IsRootRecord { get; }
}
