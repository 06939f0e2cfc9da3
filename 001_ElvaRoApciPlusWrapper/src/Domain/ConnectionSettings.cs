/*
 * Immutable pair of adapter and communication settings, fixed at construction; the constructor
 * stores nulls as given without checking.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class ConnectionSettings : IConnectionSettings
    {
        public ConnectionSettings(IAdapterSettings adapterSettings, ICommunicationSettings communicationSettings)
        {
            AdapterSettings = adapterSettings;
            CommunicationSettings = communicationSettings;
        }

        public IAdapterSettings AdapterSettings { get; }
        public ICommunicationSettings CommunicationSettings { get; }
    }
}
