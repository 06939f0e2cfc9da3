using System;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Describes an interface for a class encapsulating the settings for protocol settings.
    /// </summary>
    public interface ICommunicationSettings : ISettings, ICloneable
    {
        /// <summary>
        /// The Adapter protocol as exclusively listed.
        /// </summary>
        IProtocol AdapterProtocol { get; }
    }
}
