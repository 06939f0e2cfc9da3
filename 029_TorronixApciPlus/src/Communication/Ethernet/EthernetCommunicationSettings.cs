
/*
 * Communication settings for the Ethernet path. They report the shared EthernetProtocol instance
 * as the adapter protocol and carry a fixed name, and ApplySettings has an empty body.
 */
namespace Torronix.ApciPlus.Communication.Ethernet
{
    internal class EthernetCommunicationSettings : ICommunicationSettings
    {
        /// <summary>
        /// Returns the default settings.
        /// </summary>
        public static EthernetCommunicationSettings Default
        {
            get
            {
                return new EthernetCommunicationSettings();
            }
        }

        public IProtocol AdapterProtocol
        {
            // Returns the single static instance, so every settings object and
            // EthernetConnection.Protocol hand back the same reference.
            get { return EthernetProtocol.Protocol; }
        }

        public string Name
        {
            get { return "Ethernet communication settings"; }
        }

        public void ApplySettings(IConnection connection)
        {
        }

        public object Clone()
        {
            EthernetCommunicationSettings settings = new EthernetCommunicationSettings();

            return settings;
        }
    }
}
