/*
 * Two timings for a baud change: immediately, or message first.
 */
namespace Torronix.ApciPlus.Rp1210
{
    public enum BaudrateChangeOccation {  ChangeBaudNow, MsgFirstChangeBaud }
}
