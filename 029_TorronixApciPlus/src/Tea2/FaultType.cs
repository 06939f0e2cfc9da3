/*
 * Four fault kinds, numbered 0 to 3 in declared order.
 */
namespace Torronix.ApciPlus.Tea2
{
    public enum FaultType
    {
        PID,
        SID,
        PPID,
        PSID
    }
}
