/*
 * Retry reasons: HandlerBusy or BusyRepeatRequest.
 */
namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal enum RetryType
{
    HandlerBusy,
    BusyRepeatRequest
}
