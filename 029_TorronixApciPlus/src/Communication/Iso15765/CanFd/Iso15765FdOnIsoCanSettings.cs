using System;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Communication.Iso15765.CanFd
{
    /// <summary>
    /// ISO15765 specific configuration for a connection. (ISO 15765-4 and ISO 15765-2)
    /// </summary>
    public class Iso15765FdOnIsoCanSettings : IIso15765Settings, IApplicationLayerable
    {
        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Cloning goes through the copy constructor, so the network and application layer
            // settings are cloned too rather than shared with this instance.
            return new Iso15765FdOnIsoCanSettings(this);
        }

        private readonly BothLogs log = new BothLogs(new DoubleLog("Iso15765FdOnIsoCanSettings"));

        /// <summary>
        /// Initializes a new instance of the <see cref="Iso15765FdOnIsoCanSettings"/> class.
        /// </summary>
        public Iso15765FdOnIsoCanSettings()
        {
            // Iso15765ApplicationLayerSettings.Default is a single static instance, so a new
            // object holds that same instance, not a copy; clone it before changing values
            // independently.
            NetworkLayerSettings = Iso15765NetworkLayerSettings.Default;
            ApplicationLayerSettings = Iso15765ApplicationLayerSettings.Default;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Iso15765FdOnIsoCanSettings"/> class.
        /// </summary>
        /// <param name="other"></param>
        /// <exception cref="ArgumentNullException"><paramref name="other"/> is null.</exception>
        public Iso15765FdOnIsoCanSettings(Iso15765FdOnIsoCanSettings other)
        {
            // Throws ArgumentNullException before either layer of other is read.
            Check.NotNull.Require(log, other, nameof(other));
            
            NetworkLayerSettings = other.NetworkLayerSettings.Clone();
            // The application layer Clone returns object, hence the cast; it builds a new instance
            // through that class's copy constructor.
            ApplicationLayerSettings = (Iso15765ApplicationLayerSettings)other.ApplicationLayerSettings.Clone();
        }

        #region ICommunicationSettings Members

        /// <summary>
        /// The name of the settings
        /// </summary>
        public string Name => "CAN FD ";

        public void ApplySettings(IConnection connection)
        {
            // Do nothing for now..
        }

        /// <summary>
        /// The Adapter protocol to be set when connection is opened
        /// </summary>
        public IProtocol AdapterProtocol => Iso11898FdDataLinkLayer.Protocol;

        #endregion
        #region IISO15765Settings
        /// <summary>
        /// Gets the Network settings
        /// </summary>
        public Iso15765NetworkLayerSettings NetworkLayerSettings { get; }

        /// <summary>
        /// Gets the TransportSettings
        /// </summary>
        public Iso15765ApplicationLayerSettings ApplicationLayerSettings { get; }

        /// <summary>
        /// Exposes the same object through IApplicationLayerable, while the public property keeps
        /// the concrete type.
        /// </summary>
        IApplicationTimeable IApplicationLayerable.ApplicationLayerSettings => ApplicationLayerSettings;

        /// <summary>
        /// Contains useful common settings.
        /// </summary>
        public static Iso15765FdOnIsoCanSettings Default { get; } = new Iso15765FdOnIsoCanSettings();
        #endregion
    }
}
