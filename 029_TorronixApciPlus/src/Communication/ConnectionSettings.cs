/*
 * Pairs adapter settings with communication settings, and the constructor checks require both to
 * be non-null. The copy constructor clones each part, so Clone returns settings that can be
 * changed without touching the source. ApplySettings applies the adapter part before the
 * communication part, and ToString shows only the communication settings.
 */
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Communication
{
    public class ConnectionSettings : IConnectionSettings
    {
        private readonly BothLogs log = new BothLogs(new DoubleLog("ConnectionSettings"));

        public ConnectionSettings(
            IAdapterSettings adapterSettings,
            ICommunicationSettings commSettings)
        {
            Check.NotNull.Require(log, adapterSettings, nameof(adapterSettings));
            Check.NotNull.Require(log, commSettings, nameof(commSettings));

            AdapterSettings = adapterSettings;
            CommunicationSettings = commSettings;
        }

        public ConnectionSettings(ConnectionSettings other)
        {
            Check.NotNull.Require(log, other, nameof(other));
            // The casts are needed because each part's Clone returns a more general type than the
            // property holds.
            AdapterSettings = (IAdapterSettings)other.AdapterSettings.Clone();
            CommunicationSettings = (ICommunicationSettings)other.CommunicationSettings.Clone();
        }

        public IAdapterSettings AdapterSettings
        {
            get;
            private set;
        }

        public ICommunicationSettings CommunicationSettings
        {
            get;
            private set;
        }

        public void ApplySettings(IConnection connection)
        {
            // An exception from the adapter part stops the method before the communication part is
            // applied.
            AdapterSettings.ApplySettings(connection);
            CommunicationSettings.ApplySettings(connection);
        }

        public IConnectionSettings Clone()
        {
            return new ConnectionSettings(this);
        }

        public override string ToString()
        {
            if (CommunicationSettings == null)
            {
                return "";
            }

            return CommunicationSettings.ToString();
        }
    }
}
