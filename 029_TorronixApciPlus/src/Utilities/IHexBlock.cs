namespace Torronix.ApciPlus.Utilities;

/// <summary>
/// Read only interface for hex block
/// </summary>
public interface IHexBlock : IHexRecord
{
    /// <summary>
    /// Returns a stream over the block's bytes.
    /// </summary>
    Stream CreateDataStream();
    /// <summary>
    /// Returns false when the record cannot join this block.
    /// </summary>
    bool TryAdd( IHexRecord record );
}
