/*
 * Connects to a J1587 bus by mapping the core adapter and the protocol to the wrapper's types and
 * connecting with the adapter's default settings for that protocol. The shared base actor handles
 * the messaging and state around this call.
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
  internal class J1587BusConnectorActor : BusConnectorActorBase<IJ1587ConnectionInformation>
  {
    public J1587BusConnectorActor(ActorModel.Interfaces.IMapperService mapperService, ILogService logService) : base(mapperService, logService)
    {
    }

    protected override ApciPlusWrapper.Domain.IConnection Connect(
      Core.ValueObjects.AdapterAggregate.IAdapter adapter,
      IJ1587ConnectionInformation connectionInformation)
    {
      var adapterApci = MapperService.Map<ApciPlusWrapper.Domain.IAdapter>(adapter);
      var protocol = MapperService.Map<IProtocol>(connectionInformation.Protocol);
      // Speed and channel are not applied here, so the defaults are used as returned.
      var adapterSettings = adapterApci.GetDefaultAdapterSettings(protocol);
      return adapterApci.Connect(protocol, adapterSettings);
    }
  }
}
