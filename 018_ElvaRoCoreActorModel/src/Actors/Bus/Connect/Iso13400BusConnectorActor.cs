using Akka.Actor;
using Akka.Util;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.Connect;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System;
using System.Diagnostics.CodeAnalysis;
using IProtocol = ElvaRo.ApciPlusWrapper.Domain.IProtocol;

namespace ElvaRo.Core.ActorModel.Actors.Bus.Connect
{
  /// <summary>
  /// Actor responsible for establishing a diagnostic connection via ISO 13400
  /// DOIP (Diagnostic over IP) to the target ECU at the configured IP address.
  /// </summary>
  internal class Iso13400BusConnectorActor : ProdComActorBase
  {
    /// <summary>
    /// Unlike the base class, these dependencies are not null-checked in the constructor.
    /// </summary>
    private readonly ActorModel.Interfaces.IMapperService mapperService;
    private readonly ILogService logService;

    public Iso13400BusConnectorActor(
      [DisallowNull] ActorModel.Interfaces.IMapperService mapperService,
      [DisallowNull] ILogService logService)
    {
      this.mapperService = mapperService;
      this.logService = logService;
    }

    protected override void PreStart()
    {
      // Same Idle/Busy/Connected flow as the shared connector base, but the request type is
      // Iso13400BusConnectMessage.
      Become(() => Idle());
    }

    private void Idle()
    {
      // Handles only Iso13400BusConnectMessage; after success the actor sits in Connected and
      // ignores further connect requests.
      Receive<Iso13400BusConnectMessage>(message =>
      {
        var progress = new ActorModel.Domain.SingleProgress();
        try
        {
          message.ReplyTo.Tell(new BusConnectProgressMessage(EmptyProgress.Instance));
          Become(() => Busy());

          var connection = Connect(message.Adapter, message.ConnectionInformation);

          progress.MarkAsCompleted();
          Become(() => Connected());
          // The completion reports hasDoipCapability as true, since the connection is made over DoIP.
          var newMessage = new CanBusConnectCompletedMessage(
            message.ConnectionInformation,
            progress,
            Context.Parent,
            connection,
            hasDoipCapability: true
          );
          // On success only the requester is told; the parent is told only on error.
          message.ReplyTo.Tell(newMessage);
        }
        catch (Exception ex)
        {
          logService.Error("Error during connection: " + Environment.NewLine + ex.CreateReport());
          var error = mapperService.Map<ProdComException>(ex);
          progress.MarkAsErrored();
          Become(() => Idle());
          var newMessage = new ErroredMessage(error, progress);
          message.ReplyTo.Tell(newMessage);
          Context.Parent.Tell(newMessage);
        }
      });
    }

    private void Busy()
    {
    }

    private void Connected()
    {
    }

    /// <summary>
    /// Connects to the ECU via DOIP direct communication.
    /// Configures the adapter with a DoipDirectCommunicationSetting
    /// containing the target IP address, then opens a connection.
    /// </summary>
    protected IConnection Connect(
      ApciPlusWrapper.Domain.IAdapter adapter,
      IIso13400ConnectionInformation connectionInformation)
    {
      // The protocol is mapped to the wrapper type before asking the adapter for its default
      // settings.
      var protocol = mapperService.Map<IProtocol>(connectionInformation.Protocol);
      var adapterSettings = adapter.GetDefaultAdapterSettings(protocol);

      // Configure DOIP direct communication with the target IP address.
      var connectionSettings = new ConnectionSettings(
        adapterSettings: adapterSettings is IVocom2Rp1210ClientAdapterSettings vocom2Settings
          ? mapperService.Map<Vocom2Rp1210ClientAdapterSettings>(vocom2Settings)
          : adapterSettings,
        communicationSettings: new DoipDirectCommunicationSetting
        {
          IpAddress = connectionInformation.IpAddress,
        });

      // Connection failures surface as exceptions caught in Idle and reported as ErroredMessage.
      return adapter.Connect(connectionSettings);
    }
  }
}
