/*
 * Positive or negative outcome of an application layer service.
 */
namespace Torronix.ApciPlus.Communication.ApplicationLayerBase
{
    public enum Result
    {
        Positive,
        Negative
    }
}
