namespace Torronix.ApciPlus.Utilities
{
    /// <summary>
    /// Main interface for handling data in Hex format.
    /// </summary>
    /// <seealso cref="System.IDisposable"/>
    /// <seealso cref="Torronix.ApciPlus.Utilities.IHexDataForDecompression"/>
    /// <seealso cref="Torronix.ApciPlus.Utilities.IHexDataForCompression"/>
    public partial interface IHexData : IHexDataForDecompression, IHexDataForCompression
    {
    }
}
