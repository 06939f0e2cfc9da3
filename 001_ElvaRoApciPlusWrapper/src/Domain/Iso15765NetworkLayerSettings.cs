/*
 * Network-layer options for ISO 15765: the adapter protocol, block size, minimum separation time
 * and the address converter.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class Iso15765NetworkLayerSettings : IIso15765NetworkLayerSettings
{
    public IProtocol AdapterProtocol { get; set; }

    public byte BlockSize { get; set; }

    public byte SeparationTimeMin { get; set; }

    public IIso15765AddressConverter AddressConverter { get; set; }
}
