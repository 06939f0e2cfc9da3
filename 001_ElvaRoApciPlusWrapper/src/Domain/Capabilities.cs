/*
 * Holds one capability flag, IsDoipSupported, which is set from outside.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class Capabilities : ICapabilities
    {
        public bool IsDoipSupported { get; set; }
    }
}
