// ReSharper disable once CheckNamespace
namespace Torronix.ApciPlus.Uwa0020
{
    using System.Net;

    /// <summary>
    /// Only types in this assembly can derive, as the sole constructor is internal; subclasses
    /// implement the four address and SSID properties and may use parent.
    /// </summary>
    public abstract class WLanAdminSetup
    {
        internal readonly UwaInformationSetup parent;

        public abstract IPAddress IpNumber { get; set; }

        public abstract IPAddress NetMask { get; set; }

        public abstract string Ssid { get; set; }

        public abstract IPAddress DefaultGateway { get; set; }

        internal WLanAdminSetup(UwaInformationSetup parent) => this.parent = parent;
    }
}
