/*
 * Runs one bus connection attempt per connect message. In Idle, a connect message makes the actor
 * tell the requester an empty progress and call the subclass's Connect. It then sends either a
 * completed message carrying the new connection or an errored message, both to the requester and
 * to the parent. Subclasses supply only the protocol-specific Connect, and the messaging and
 * behavior switching are shared. After success the actor stays in a behavior with no handlers;
 * after failure it returns to Idle, so a later connect message is accepted.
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
using System;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.Core.ActorModel.Actors.Bus.Connect
{
  internal abstract class BusConnectorActorBase<TConnectionInformation> : ProdComActorBase
    where TConnectionInformation : IConnectionInformation
  {
    protected BusConnectorActorBase([DisallowNull] ActorModel.Interfaces.IMapperService mapperService,
      [DisallowNull] ILogService logService)
    {
      ArgumentNullException.ThrowIfNull(mapperService);
      ArgumentNullException.ThrowIfNull(logService);

      MapperService = mapperService;
      this.logService = logService;
    }

    protected ActorModel.Interfaces.IMapperService MapperService { get; private set; }

    protected override void PreStart()
    {
      // Idle is the starting behavior, so connect messages are handled only from PreStart on.
      Become(() => Idle());
    }

    private readonly ILogService logService;

    private void Idle()
    {
      Receive<BusConnectAdapterMessageBase<TConnectionInformation>>(message =>
      {
        var progress = new ActorModel.Domain.SingleProgress();
        try
        {
          message.ReplyTo.Tell(new BusConnectProgressMessage(EmptyProgress.Instance));
          // Busy and Connected register no handlers. Because Connect runs synchronously inside
          // this handler, Busy lasts only for that call, and once Connected, any further connect
          // message goes unhandled.
          Become(() => Busy());

          var connection = Connect(message.Adapter, message.ConnectionInformation);

          progress.MarkAsCompleted();
          Become(() => Connected());
          var newMessage = new CanBusConnectCompletedMessage(
            message.ConnectionInformation,
            progress,
            Context.Parent,
            connection,
            hasDoipCapability: message.HasDoipCapability
          );
          message.ReplyTo.Tell(newMessage);
          Context.Parent.Tell(newMessage);
        }
        catch (Exception ex)
        {
          logService.Error("Error during connection: " + Environment.NewLine + ex.CreateReport());
          // The full exception report is logged first, and then the exception is mapped to a
          // ProdComException for the errored message.
          var error = MapperService.Map<ProdComException>(ex);
          progress.MarkAsErrored();
          // Going back to Idle registers the connect handler again, so the requester can retry.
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
    /// Implementations open the protocol-specific connection; any exception thrown here is caught
    /// in Idle and reported as an ErroredMessage.
    /// </summary>
    protected abstract ApciPlusWrapper.Domain.IConnection Connect(
      Core.ValueObjects.AdapterAggregate.IAdapter adapter,
      TConnectionInformation connectionInformation);
  }
}
