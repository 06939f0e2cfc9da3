/*
 * Holds a byte Mask and a byte Pattern and applies neither itself.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class ByteFilter : IByteFilter
    {
        public byte Mask { get; set; }
        public byte Pattern { get; set; }
    }
}
