using System.Collections.Generic;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Monitorable status for an adapter.
    /// </summary>
    public interface IAdapterStatus
    {
        /// <summary>
        /// Describes availability.
        /// </summary>
        Availability Availability { get; }

        /// <summary>
        /// Protocols available at the moment, none if not available at all.
        /// </summary>
        IList<IProtocol> AvailableProtocols { get; }

        /// <summary>
        /// Creates and return a copy of the monitorable implementation.
        /// </summary>
        /// <returns>New cloned instance</returns>
        IAdapterStatus Clone();
    }
}
