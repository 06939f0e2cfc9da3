/*
 * Holds the network-layer settings for an ISO 15765 connection: an address converter plus the
 * block size and minimum separation time used for flow control. ApplySettings pushes these to the
 * live service behind a connection. It first sets all adapter filters to discard and installs the
 * normal and remote address filters, then hands the flow-control values to the service. The copy
 * constructor and Clone give the copy its own cloned converter.
 */
using System;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.Rp1210;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Tea2Plus;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

public class Iso15765NetworkLayerSettings : ISettings, ICloneable
{
  internal static BothLogs log = new BothLogs(new DoubleLog(typeof(Iso15765NetworkLayerSettings)));

  /// <summary>
  /// One shared instance; every object that references it sees any change made to its properties.
  /// </summary>
  public static Iso15765NetworkLayerSettings Default { get; } = new Iso15765NetworkLayerSettings();

  public Iso15765NetworkLayerSettings()
  {
    this.AddressConverter = new Iso15765AddressConverter();
  }

  public Iso15765NetworkLayerSettings(IIso15765AddressConverter addressConverter)
  {
    // A null converter is replaced by a new default one, so AddressConverter is never null right
    // after construction.
    if (addressConverter == null)
    {
      addressConverter = new Iso15765AddressConverter();
    }
    this.AddressConverter = addressConverter;
  }

  public Iso15765NetworkLayerSettings(Iso15765NetworkLayerSettings other)
  {
    this.AddressConverter = (IIso15765AddressConverter)other.AddressConverter.Clone();
    this.BlockSize = other.BlockSize;
    this.SeparationTimeMin = other.SeparationTimeMin;
  }

  public void ApplySettings(IConnection connection)
  {
    {
      var connectionCommunicationSettingsAsIIso15765Settings = connection.Settings.CommunicationSettings as IIso15765Settings;
      // Both checks run first. The connection must use ISO 15765 communication settings, and those
      // settings must hold this very object as their network-layer settings.
      ApciPlus.Checking.Check.NotNull.Require(log, connectionCommunicationSettingsAsIIso15765Settings, nameof(connection)
        + (object)"." + nameof(connection.Settings) + (object)"."
        + nameof(connection.Settings.CommunicationSettings) + (object)" as " + nameof(IIso15765Settings));

      ApciPlus.Checking.Check.Require(log, connectionCommunicationSettingsAsIIso15765Settings.NetworkLayerSettings == this,
        nameof(connection) + (object)"." + nameof(connection.Settings),
        "You can only apply a setting that the connection already owns.");
    }
    // If the connection has no matching ISO 15765-2 service, nothing is applied and the method
    // returns without error.
    ICommunicationServices service = Tea2PlusContext.CommunicationBroker.CheckForIso157652Internal(connection);
    if (service == null) return;
    {
      var serviceAsFrameHandlerApplyFilterRemove = service as NetworkLayerHandler;
      if (serviceAsFrameHandlerApplyFilterRemove != null)
      {
        var connectionInfoAsMessageFilterApplicator = connection.Info as IMessageFilterApplicator;
        if (connectionInfoAsMessageFilterApplicator != null)
        {
          var frameHandlerApplyFilterRemove = serviceAsFrameHandlerApplyFilterRemove.FrameHandler;
          // Sets every existing adapter filter to discard before the two address filters below are
          // added. A non-zero result throws, and then neither the filters nor the flow-control
          // change are applied.
          short sendCommandResult = frameHandlerApplyFilterRemove.Rp1210Connection.SendCommand((short)Command.SetAllFilterStatesToDiscard, Array.Empty<Byte>(), 0);
          if (sendCommandResult != (short)ErrorCodes.NO_ERROR)
          {
            throw new Exception(string.Format("SendCommand(SetAllFilterStatesToDiscard) returned {0}",
              sendCommandResult));
          }

          connectionInfoAsMessageFilterApplicator.ApplyFilter(this.AddressConverter.Iso15765AdressFilter);
          connectionInfoAsMessageFilterApplicator.ApplyFilter(this.AddressConverter.RemoteIso15765AdressFilter);
        }
      }
    }
    {
      var serviceAsNetworkLayerHandlerChangeGenericFlowControl = service as IGenericFlowControl;
      if (serviceAsNetworkLayerHandlerChangeGenericFlowControl != null)
      {
        // Runs for any service that supports generic flow control, even when the filter step was
        // skipped.
        serviceAsNetworkLayerHandlerChangeGenericFlowControl.Change(this.BlockSize, this.SeparationTimeMin);
      }
    }
  }

  public Iso15765NetworkLayerSettings Clone()
  {
    return new Iso15765NetworkLayerSettings(this);
  }

  public IProtocol AdapterProtocol { get { return Iso15765NetworkLayer.Protocol; } }

  Object ICloneable.Clone()
  {
    return this.Clone();
  }

  public string Name
  {
    get { return "ISO 15765-2 (network layer settings)"; }
  }

  /// <summary>
  /// Copied by the copy constructor and passed to the flow control together with SeparationTimeMin.
  /// </summary>
  public byte BlockSize { get; set; }

  public byte SeparationTimeMin { get; set; }

  public IIso15765AddressConverter AddressConverter { get; internal set; }

  public override string ToString()
  {
    if (this.AddressConverter == null)
    {
      return "";
    }
    return this.AddressConverter.ToString();
  }
}
