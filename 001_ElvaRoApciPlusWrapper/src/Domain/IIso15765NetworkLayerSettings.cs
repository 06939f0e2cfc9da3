/*
 * ISO 15765 network layer values: the adapter protocol, block size, minimum separation time and
 * the address converter.
 */
using Torronix.ApciPlus;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IIso15765NetworkLayerSettings
    {
        IProtocol AdapterProtocol { get; }

        byte BlockSize { get; }
        byte SeparationTimeMin { get; }
        IIso15765AddressConverter AddressConverter { get; }
    }
}
