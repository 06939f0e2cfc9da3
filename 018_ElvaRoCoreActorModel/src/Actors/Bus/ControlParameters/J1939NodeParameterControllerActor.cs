/*
 * Forwards a J1939 parameter-list request to a child lister actor that it creates at construction,
 * and relays the results back to the requester. Idle stores the request's ReplyTo, sends the child
 * a J1939 list message with itself as the reply target, and switches to Busy. Busy turns child
 * progress and completion into bus-level messages, and completion also notifies the parent and
 * returns to Idle so the same child serves the next request. An error is forwarded to the
 * requester and the parent, and the child is stopped.
 */
using Akka.Actor;
using Akka.Util;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.Interfaces;
using System;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ControlParameters
{
  internal class J1939NodeParameterControllerActor : ProdComActorBase
  {
    /// <summary>
    /// Set by each request handled in Idle and read by every Busy handler.
    /// </summary>
    private IActorRef replyTo;
    private readonly IActorRef j1939Actor;
    private readonly ILogService logger;

    public J1939NodeParameterControllerActor(ILogService logger)
    {
      ArgumentNullException.ThrowIfNull(logger);

      this.logger = logger;
      this.j1939Actor = Context.CreateActor<ActorModel.Actors.Bus.J1939.J1939ParameterListerActor>();

      Become(() => Idle());
    }

    private void Idle()
    {
      Receive<BusJ1939ListParametersMessage>(message =>
      {
        replyTo = message.ReplyTo;
        var newMessage = new J1939ListParametersMessage(message.Connection, Self, message.MessengerCoordinatorActor, message.ListParameterInputs);
        j1939Actor.Tell(newMessage);
        Become(() => Busy());
      });
    }

    private void Busy()
    {
      // Runs when Busy is entered, so the requester gets an initial progress right after the
      // request is forwarded.
      replyTo.Tell(new BusListParametersProgressMessage(new ActorModel.Domain.SingleProgress()));
      Receive<J1939ListParametersProgressMessage>(message =>
      {
        logger.Info($"{nameof(J1939BusParameterControllerActor)} Progress: {message.Progress}");
        replyTo.Tell(new BusListParametersProgressMessage(message.Progress, message.Result, null));
      });
      Receive<J1939ListParametersCompletedMessage>(message =>
      {
        logger.Info($"{nameof(J1939BusParameterControllerActor)} Completed.");
        var newMessage = new BusListParametersCompletedMessage(message.Progress);
        replyTo.Tell(newMessage);
        Context.Parent.Tell(newMessage);
        // We keep the instance alive so next read can use it.
        Become(() => Idle());
      });
      Receive<ErroredMessage>(message =>
      {
        logger.Info($"{nameof(J1939BusParameterControllerActor)} Errored: " + message.Exception.CreateReport());
        replyTo.Tell(message);
        Context.Parent.Tell(message);
        // If we errored, we no longer need, also we need to let go of the Can Adapter instance for next reading
        j1939Actor.Tell(PoisonPill.Instance);
      });
    }
  }
}
