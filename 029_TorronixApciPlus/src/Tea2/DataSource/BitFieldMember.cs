/*
 * Base fields shared by bit-field members: an identifier, a caption, a start bit and a bit count.
 */
namespace Torronix.ApciPlus.Tea2.DataSource
{
    public abstract class BitFieldMember
    {
        public string Identifier { get; set; }
        public string Caption { get; set; }
        public byte StartBit { get; set; }
        public byte NoOfBits { get; set; }
    }
}
