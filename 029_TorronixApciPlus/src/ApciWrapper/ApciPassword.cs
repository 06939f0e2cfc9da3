/*
 * Keeps a caller-supplied uint array in a static field that only internal code can read.
 */
namespace Torronix.ApciPlus.ApciWrapper
{
    public static class ApciPassword
    {
        internal static uint[] apciPW;
        public static uint[] Password { set => apciPW = value; }
    }
}
