/*
 * RP1210 adapter subclass that changes the default settings handed out per protocol. J1939 gets
 * fixed communication and adapter defaults, and J1587 gets its own communication defaults. Any
 * other protocol falls back to the base adapter.
 */
using System.Linq;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.GenericRp1210;

namespace ElvaRo.ApciPlus.Domain.GenericRp1210
{
    public class ElvaRoGenericRp1210Adapter : GenericRp1210Adapter
    {
        /// <summary>
        /// Built once in the constructor, so every J1939 request for adapter settings returns this
        /// same instance.
        /// </summary>
        private readonly Rp1210AdapterSettingsBase defaultSettingsCan;

        public ElvaRoGenericRp1210Adapter(
            string name, string description, short deviceId, string rp1210Name, string dllPath)
            : base(name, description, deviceId, rp1210Name, dllPath)
        {
            // Defaults from RP1210:
            // https://www.trmc.net/applications/docs/RP1210_Applications_Guide_Revisionj.pdf
            // Page 21, bit rate 500kbit, 16384 rx size, 16384 tx size
            defaultSettingsCan = new GenericRp1210BAdapterSettings(500000, 16384, 16384);
            DllPath = dllPath;
        }

        public string DllPath { get; }

        public override ICommunicationSettings GetDefaultCommunicationSettings(IProtocol protocol)
        {
            if (protocol is SaeJ1939)
            {
                return Communication.J1939Settings.Default;
            }
            else if (protocol is SaeJ1587)
            {
                return Communication.ElvaRoJ1587Settings.Default;
            }
            // Protocols other than J1939 and J1587 keep the base class behaviour.
            return base.GetDefaultCommunicationSettings(protocol);
        }

        public override IAdapterSettings GetDefaultAdapterSettings(IProtocol protocol)
        {
            if (protocol is SaeJ1939)
            {
                return defaultSettingsCan;
            }
            // J1587 is not special-cased here, so it gets the base adapter settings.
            return base.GetDefaultAdapterSettings(protocol);
        }
    }
}
