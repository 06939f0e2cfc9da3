/*
 * These are three plain values, not flags: the combined case is 0b10, not Tea2Error|Tea2PlusError.
 */
namespace Torronix.ApciPlus.Error
{
    public enum MergeExceptionType
    {
        Tea2Error       = 0b00,
        Tea2PlusError   = 0b01,
        Tea2AndTea2PlusError = 0b10
    }
}
