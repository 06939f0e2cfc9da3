/*
 * Base signal details: the signal's size in bytes, at most 255.
 */
namespace Torronix.ApciPlus.Tea2.DataSource
{
    public interface ISignalDetails
    {
        byte NumberOfBytes { get; }
    }
}
