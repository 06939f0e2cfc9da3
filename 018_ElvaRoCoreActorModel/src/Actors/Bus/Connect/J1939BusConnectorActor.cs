/*
 * Connects to a J1939 bus for the shared base actor. The core adapter and the protocol are mapped
 * to wrapper types, the adapter's default settings for the protocol take the requested speed and
 * channel, and the adapter connects with them.
 */
using Akka.Actor;
using Akka.Util;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.Connect;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using IProtocol = ElvaRo.ApciPlusWrapper.Domain.IProtocol;

namespace ElvaRo.Core.ActorModel.Actors.Bus.Connect
{
  internal class J1939BusConnectorActor : BusConnectorActorBase<IJ1939ConnectionInformation>
  {
    public J1939BusConnectorActor(ActorModel.Interfaces.IMapperService mapperService, ILogService logService) : base(mapperService, logService)
    {
    }

    protected override ApciPlusWrapper.Domain.IConnection Connect(
      Core.ValueObjects.AdapterAggregate.IAdapter adapter,
      IJ1939ConnectionInformation connectionInformation)
    {
      var adapterApci = MapperService.Map<ApciPlusWrapper.Domain.IAdapter>(adapter);
      var protocol = MapperService.Map<IProtocol>(connectionInformation.Protocol);
      var adapterSettings = adapterApci.GetDefaultAdapterSettings(protocol);
      // The channel is cast to int for UpdateInformation. The settings must be updated before
      // Connect below, which receives them.
      adapterSettings.UpdateInformation(connectionInformation.Speed, (int)connectionInformation.Channel);
      return adapterApci.Connect(protocol, adapterSettings);
    }

  }

}
