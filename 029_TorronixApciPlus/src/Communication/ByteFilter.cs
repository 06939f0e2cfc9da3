/*
 * Matches a byte against a pattern only on bits set in the mask; e.g. mask 0xF0 with pattern 0xA0
 * passes 0xA7.
 */
namespace Torronix.ApciPlus.Communication
{
    public class ByteFilter
    {
        public ByteFilter(byte mask, byte pattern)
        {
            Mask = mask;
            Pattern = pattern;
        }

        public byte Mask { get; set; }
        public byte Pattern { get; set; }

        public bool Pass(byte other)
        {
            return (Mask & other) == (Mask & Pattern);
        }
    }
}
