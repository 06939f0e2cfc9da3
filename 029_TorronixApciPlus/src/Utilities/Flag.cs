/*
 * Bit mask tests. HasFlag is true when any mask bit is set, and HasAllFlags only when every one
 * is. Example: value 0b0101 with mask 0b0110 passes HasFlag but fails HasAllFlags.
 */
namespace Torronix.ApciPlus.Utilities
{
    public static class Flag
    {
        public static bool HasFlag(int value, int mask)
        {
            return (value & mask) > 0;
        }

        public static bool HasAllFlags(int value, int mask)
        {
            return (value & mask) == mask;
        }
    }
}
