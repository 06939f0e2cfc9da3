using Torronix.ApciPlus.Communication;

namespace ElvaRo.ApciPlus.Domain.Vocom2Rp1210Client
{
    /// <summary>
    /// The library's Vocom 2 (v3) adapter with this domain's J1939 communication settings, as
    /// <see cref="GenericRp1210.ElvaRoGenericRp1210Adapter"/> supplies them for a generic RP1210 adapter.
    /// </summary>
    public class ProdComVocom2V3 : Torronix.ApciPlus.Vocom2Rp1210Client.Vocom2V3
    {
        public ProdComVocom2V3(string name, string description, string ipAddress, bool useSsl)
            : base(name, description, ipAddress, useSsl)
        {
        }

        public override ICommunicationSettings GetDefaultCommunicationSettings(IProtocol protocol)
        {
            return protocol is SaeJ1939 ? Communication.J1939Settings.Default : base.GetDefaultCommunicationSettings(protocol);
        }
    }
}
