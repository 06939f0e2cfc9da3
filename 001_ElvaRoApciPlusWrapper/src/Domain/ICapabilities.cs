/*
 * A capability set that holds one flag: whether DoIP is supported.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface ICapabilities
    {
        bool IsDoipSupported { get; }
    }
}
