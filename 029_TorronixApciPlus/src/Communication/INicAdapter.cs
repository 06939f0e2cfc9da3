using System.Net.NetworkInformation;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Provide information about the network interface used for this adapter.
    /// </summary>
    public interface INicAdapter
    {
        /// <summary>
        /// Describes the network interface used by the adapter.
        /// </summary>
        NetworkInterface NetworkInterface { get; }
    }
}
