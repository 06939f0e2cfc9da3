/*
 * Exposes a supplied IDiagnosticServices implementation as an adapter for the Iso14229 protocol.
 * Every Connect overload ends in Connect(IProtocol), which wraps the plugin in a
 * DiagnosticServicesPluginCarrier and builds a Connection from the default adapter and
 * communication settings. Any settings passed to the other overloads are ignored except for the
 * protocol they carry. Ping always reports the adapter as available, and a new
 * PluginHardwareStatus is returned for each status request.
 */
using System;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Iso14229Plugin;

public class PluginAdapter : IAdapter, IEquatable<IAdapter>
{
    private static readonly BothLogs log = new(new DoubleLog(typeof(PluginAdapter)));
    public IDiagnosticServices Plugin { get; private set; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="plugin">On what application layer should it connect?</param>
    /// <exception cref="ArgumentNullException"></exception>
    public PluginAdapter(IDiagnosticServices plugin)
    {
        Check.NotNull.Require(log, plugin, nameof(plugin));

        Plugin = plugin;
    }

    /// <summary>
    /// Test for equality.
    /// </summary>
    /// <param name="other"></param>
    /// <returns>true if equal</returns>
    public bool Equals(IAdapter other)
    {
        PluginAdapter? otherp = other as PluginAdapter;
        // Two adapters are equal when they wrap equal plugins. Any other IAdapter type compares
        // unequal.
        return otherp != null ? Plugin.Equals(otherp.Plugin) : false;
    }

    /// <summary>
    /// Name of the adapter
    /// </summary>
    public string Name => $"{nameof(PluginAdapter)}";
    public string Description => "Adapter used to plug in a custom Iso14229 layer (application layer).";

    /// <summary>
    /// Supported protocols of the adapter
    /// </summary>
    public IProtocol[] Protocols => [Communication.Iso14229.ApplicationLayer.Iso14229.Protocol];

    /// <summary>
    /// Create a Diagnostic server without remote. Often used in simulators.
    /// </summary>
    /// <param name="protocol"></param>
    /// <returns></returns>
    /// <exception cref="ConnectException"></exception>
    public IConnection Connect(IProtocol protocol)
    {
        if (protocol != Communication.Iso14229.ApplicationLayer.Iso14229.Protocol)
        {
            log.Error(new ConnectException("Unsupported protocol."));
        }
        DefaultConnectionInfo connectionInfo = new (new DiagnosticServicesPluginCarrier(Plugin));

        // Settings come from the defaults for the protocol. GetDefaultCommunicationSettings throws
        // ArgumentException for any protocol that is not Iso14229.
        return new Connection(this, connectionInfo, new ConnectionSettings(GetDefaultAdapterSettings(protocol), GetDefaultCommunicationSettings(protocol)));
    }

    public IConnection Connect(IProtocol protocol, IAdapterSettings settings)
    {
        // The given adapter settings are discarded, and the connection uses the defaults.
        return Connect(protocol);
    }

    public IConnection Connect(ICommunicationSettings commSettings)
    {
        return Connect(commSettings.AdapterProtocol);
    }

    public IConnection Connect(IConnectionSettings settings)
    {
        return Connect(settings.CommunicationSettings.AdapterProtocol);
    }

    public void Disconnect(IConnection connection)
    {
        // Only the connection info is marked disconnected. The plugin itself is not touched.
        connection.Info.SetDisconnected();
    }

    public IAdapterSettings GetDefaultAdapterSettings(IProtocol protocol)
    {
        return new PluginAdapterSettings();
    }

    public ICommunicationSettings GetDefaultCommunicationSettings(IProtocol protocol)
    {
        // This is a type test rather than the reference comparison that Connect uses.
        if (protocol is Communication.Iso14229.ApplicationLayer.Iso14229)
        {
            return new Communication.Iso14229.Iso14229Settings();
        }

        throw log.Error(new ArgumentException("Protocol not supported.", nameof(protocol)));
    }

    public Availability Ping(out Exception? exception)
    {
        exception = null;
        return Availability.Available;
    }
    public IHardwareStatus GetHardwareStatus(IConnection connection)
    {
        return new PluginHardwareStatus();
    }
}
