/*
 * Builds connection info from settings, optionally using an existing EthernetConnection (null by
 * default), and returns hardware status per connection.
 */
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Ethernet;

namespace Torronix.ApciPlus.DoIP
{
    interface IDoipConnectionInfoFactory
    {
        IConnectionInfo CreateInfo(IConnectionSettings settings, EthernetConnection ethConnection = null);

        public bool IsDoipEntityCreator { get; }

        public IHardwareStatus GetHardwareStatus(IConnection connection);
    }
}
