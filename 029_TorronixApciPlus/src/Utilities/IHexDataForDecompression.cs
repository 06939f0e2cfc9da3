namespace Torronix.ApciPlus.Utilities
{
    /// <summary>
    /// The part of IHexData that decompression reads.
    /// </summary>
    public interface IHexDataForDecompression
    {
    }

    /// <summary>
    /// The part of IHexData that compression reads.
    /// </summary>
    public interface IHexDataForCompression
    {
    }
}
