/*
 * A mask and pattern pair applied to a single byte.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IByteFilter
    {
        byte Mask { get; }
        byte Pattern { get; }
    }
}
