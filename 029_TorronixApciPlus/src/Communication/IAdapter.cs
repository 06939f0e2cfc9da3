using System;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Defines a generic interface for adapters.
    /// </summary>
    /// <threadsafety>Not guaranteed</threadsafety>
    public interface IAdapter : IEquatable<IAdapter>
    {
        /// <summary>
        /// The name identifying the adapter implementation.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// A human-friendly description of the adapter.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Provides a list of available <see cref="IProtocol"/> supported by the adapter.
        /// </summary>
        IProtocol[] Protocols { get; }

        /// <summary>
        /// Connects using the <see cref="IAdapter"/> instance and the supplied <see cref="IProtocol"/>.
        /// </summary>
        /// <param name="protocol">The protocol selected for this connection</param>
        /// <returns>The established connection</returns>
        IConnection Connect(IProtocol protocol);
        /// <summary>
        /// Connects with explicit adapter settings instead of defaults.
        /// </summary>
        IConnection Connect(IProtocol protocol, IAdapterSettings settings);
        /// <summary>
        /// Connects using the protocol held in the communication settings.
        /// </summary>
        IConnection Connect(ICommunicationSettings commSettings);
        /// <summary>
        /// Connects with both adapter and communication settings.
        /// </summary>
        IConnection Connect(IConnectionSettings settings);

        /// <summary>
        /// Closes a connection made by this adapter.
        /// </summary>
        void Disconnect(IConnection connection);

        /// <summary>
        /// Provides default settings for the adapter.
        /// </summary>
        /// <param name="protocol">The protocol the settings will apply to</param>
        /// <returns>Default settings for the adapter</returns>
        IAdapterSettings GetDefaultAdapterSettings(IProtocol protocol);

        /// <summary>
        /// Default protocol settings for the given protocol.
        /// </summary>
        ICommunicationSettings GetDefaultCommunicationSettings(IProtocol protocol);
        
        /// <summary>
        /// Ping the adapter, to check that it is available for connection.
        /// </summary>
        /// <returns>Availability</returns>
        Availability Ping(out Exception exception);
        /// <summary>
        /// Hardware status read over an open connection.
        /// </summary>
        IHardwareStatus GetHardwareStatus(IConnection connection);
    }
}
