/*
 * A measurement system ID with Tea2 and Tea2Plus support flags and a separate Tea2 ID.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IMeasurementSystem
    {
        string Id { get; }
        bool IsTea2Supported { get; }
        bool IsTea2PlusSupported { get; }
        string Tea2Id { get; }
    }
}
