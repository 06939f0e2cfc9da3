/*
 * Supplies an unsigned millisecond tick counter, plus assertion and debug-text routines.
 */
using Torronix.ApciPlus.ApciWrapper;

namespace Torronix.ApciPlus.ApciPorted
{
    // Helper routines
    internal class Helper
    {
        #region DataConversion

        public static uint GetTickCount()
        {
            // The cast keeps the bit pattern, so the count wraps at 2^32 instead of going
            // negative.
            return (uint)System.Environment.TickCount;
        }
        public static void MYASSERT(bool b, string text)
        {
        }

        public static void APCIDEBUG(string text)
        {
        }

        #endregion
    }
}
