using System;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Describes an interface for a class providing settings.
    /// </summary>
    public interface ISettings : ICloneable
    {
        /// <summary>
        /// Human friendly name describing the adapter.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Applies the settings to a connection.
        /// </summary>
        /// <param name="connection"></param>
        void ApplySettings(IConnection connection);
    }
}
