/*
 * A detected ISO 13400 protocol and the Ethernet configuration found for it.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IIso13400Result
    {
        IProtocol Protocol { get; }

        EthernetConfiguration DetectedEthernetConfiguration { get; }
    }
}
