namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Describes an interface to a class encapsulating all settings for a complete connection.
    /// </summary>
    public interface IConnectionSettings
    {
        /// <summary>
        /// Configures an active connection with the payload of the instance.
        /// </summary>
        /// <param name="connection">The connection the instance applies to</param>
        void ApplySettings(IConnection connection);
        
        /// <summary>
        /// Adapter related settings.
        /// </summary>
        IAdapterSettings AdapterSettings { get; }

        /// <summary>
        /// Protocol related settings.
        /// </summary>
        ICommunicationSettings CommunicationSettings { get; }

        /// <summary>
        /// Clones the complete settings
        /// </summary>
        /// <returns>Deep copy of the instance</returns>
        IConnectionSettings Clone();
    }
}
