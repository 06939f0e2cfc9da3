/*
 * Tells handlers whether a suspendable was suspended or resumed.
 */
namespace Torronix.ApciPlus.Communication
{
    public enum SuspendEventType
    {
        Suspended,
        Resumed
    }
}
