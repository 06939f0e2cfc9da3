namespace Torronix.ApciPlus.Utilities;

/// <summary>
/// Read only interface for Hex Data blocks.
/// </summary>
public interface IHexDataBlocks
{
    /// <summary>
    /// Data blocks built from the records.
    /// </summary>
    IList<IHexBlock> Blocks { get; }
}
