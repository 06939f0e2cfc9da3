/*
 * Base settings that supply the adapter protocol; the ISO 15765 and DoIP settings interfaces
 * extend it.
 */
using Torronix.ApciPlus;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface ICommunicationSettings
    {
        IProtocol AdapterProtocol { get; }
    }
}
