using Akka.Actor;
using Akka.Util;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.Connect;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using System;
using System.Collections.Generic;
using System.Linq;
using IProtocol = ElvaRo.ApciPlusWrapper.Domain.IProtocol;

namespace ElvaRo.Core.ActorModel.Actors.Bus.Connect
{
  /// <summary>
  /// Connects over ISO 15765 CAN, setting tester addressing and the Torronix CAN ID mask around the
  /// connect.
  /// </summary>
  internal class Iso15765BusConnectorActor : BusConnectorActorBase<IIso15765CanConnectionInformation>
  {
    private readonly IConnectorService connectorService;

    public Iso15765BusConnectorActor(
      ActorModel.Interfaces.IMapperService mapperService,
      IConnectorService connectorService,
      ILogService logService) : base(mapperService, logService)
    {
      ArgumentNullException.ThrowIfNull(connectorService);
      this.connectorService = connectorService;
    }

    protected override ApciPlusWrapper.Domain.IConnection Connect(
      Core.ValueObjects.AdapterAggregate.IAdapter adapter,
      IIso15765CanConnectionInformation connectionInformation)
    {
      var adapterApci = MapperService.Map<ApciPlusWrapper.Domain.IRp1210Adapter>(adapter);
      var protocol = MapperService.Map<IProtocol>(connectionInformation.Protocol);
      var adapterSettings = adapterApci.GetDefaultAdapterSettings(protocol);
      // The channel enum is cast to int for the adapter settings.
      adapterSettings.UpdateInformation(connectionInformation.Speed, (int)connectionInformation.Channel);
      // In standalone non-Torronix group mode the tester CAN address is set before connecting; in
      // every other mode earlier tester addresses are reset so they do not leak into this
      // connection.
      if (connectionInformation.ConnectionMode is IStandaloneNonTorronixGroupConnectionMode sn)
      {
        // The tester address is narrowed to ushort, so values above 65535 keep only their low 16
        // bits.
        connectorService.SetCanAddress((ushort)sn.TesterAddress);
      }
      else
      {
        connectorService.ResetTesterAddresses();
      }
      var connection = adapterApci.Connect(protocol, adapterSettings);

      // Detect Torronix Cars Group and select the matching Torronix CAN ID mask.
      var mask = GetCanIdMask(connectionInformation.CanIds);
      // The mask needs the opened connection, so it is applied after Connect.
      connectorService.TrySetTorronixCanIdMask(mask, connection);
      return connection;
    }

    // Detects Torronix Cars Group from the given CAN IDs.
    private static ApciPlusWrapper.Domain.TorronixCanIdMask GetCanIdMask(
      IReadOnlyList<uint>? canIds)
    {
      // Null or empty CAN ID lists fall back to the non-group mask.
      if (canIds == null || !canIds.Any()) return ApciPlusWrapper.Domain.TorronixCanIdMask.ExternalBus;
      // A single matching ID in the list is enough to select the group mask.
      if (canIds.Any(c => c == (uint)ApciPlusWrapper.Domain.TorronixCanIdMask.InternalBus))
        return ApciPlusWrapper.Domain.TorronixCanIdMask.InternalBus;

      return ApciPlusWrapper.Domain.TorronixCanIdMask.ExternalBus;
    }
  }
}
