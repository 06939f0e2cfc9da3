/*
 * Result record pairing a detected protocol with the Ethernet configuration found for it.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class Iso13400Result : IIso13400Result
{
    public Iso13400Result()
    {
    }

    /// <summary>
    /// Convenience constructor; the parameterless one leaves both properties unset for use with
    /// object initializers.
    /// </summary>
    public Iso13400Result(IProtocol protocol, EthernetConfiguration detectedEthernetConfiguration)
        : this()
    {
        this.Protocol = protocol;
        this.DetectedEthernetConfiguration = detectedEthernetConfiguration;
    }

    public IProtocol Protocol { get; set; }

    public EthernetConfiguration DetectedEthernetConfiguration { get; set; }
}
