namespace Torronix.ApciPlus.Utilities;

/// <summary>
/// Read only interface for hexdata
/// </summary>
public partial interface IHexData
{
    /// <summary>
    /// Records in the order they were read.
    /// </summary>
    LinkedList<IHexRecord> Records { get; }
}
