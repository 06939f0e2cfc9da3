/*
 * Clears J1939 diagnostic faults on request by asking a messenger coordinator actor to send DM3
 * and DM11 requests to each target node. The actor starts in Idle, where a clear request stores
 * the reply target and coordinator, passes the connection to the coordinator and switches to Busy.
 * Busy sends one batched request and then forwards progress, completion and error messages from
 * the coordinator to the original requester.
 */
using ElvaRo.Core.J1939.Engine;
using Akka.Actor;
using Akka.Util.Internal;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939.ClearFaults;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.J1939;

internal class J1939FaultClearerActor : ProdComActorBase
{
    private static readonly TimeSpan FaultDetectionTimeMs = TimeSpan.FromMilliseconds(1500);

    /// <summary>
    /// Both fields are set in Idle, and Busy dereferences them with !, so Busy must only be entered
    /// from there.
    /// </summary>
    private IActorRef? messengerCoordinatorActor;
    private IActorRef? replyTo;

    private readonly ILogService log;

    public J1939FaultClearerActor(ILogService log)
    {
        ArgumentNullException.ThrowIfNull(log);
        this.log = log;

        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<J1939ClearFaultsMessage>(message =>
        {
            replyTo = message.ReplyTo;
            messengerCoordinatorActor = message.MessengerCoordinatorActor;

            messengerCoordinatorActor.Tell(new J1939ConnectionMessage(message.Connection, Context.Self));

            // With no nodes given, the request is addressed once to the J1939 global destination
            // address, reaching every node on the bus.
            IReadOnlyList<IJ1939Node> productNodes = new List<IJ1939Node>() { new J1939Node() { Id = new J1939NodeId(J1939Definitions.DaGlobalAddress) } };

            if (!message.Nodes.IsNullOrEmpty())
            {
                productNodes = message.Nodes;
            }

            // Become replaces Idle's handlers, so further clear requests go unhandled while Busy.
            Become(() => Busy(productNodes));
        });
    }

    private void Busy(IReadOnlyList<IJ1939Node> nodes)
    {
        // This body runs as soon as Busy becomes the behaviour, so the requests are sent at once.
        // For example, two nodes give four messages, DM3 then DM11 per node, in one batch.
        var messages = new List<J1939PgnMessage>();

        nodes.ForEach(node =>
        {
            var clearDtcFaults = CreatePgnRequestMessage(node.Id.SourceAddress, J1939Definitions.PgnDm3);
            var clearJ1939Faults = CreatePgnRequestMessage(node.Id.SourceAddress, J1939Definitions.PgnDm11);

            messages.AddRange(new List<J1939PgnMessage>() { clearDtcFaults, clearJ1939Faults });
        });

        var j1939PgnMessage = new J1939PgnRequestMessage(messages, Context.Self);

        messengerCoordinatorActor!.Tell(j1939PgnMessage);

        Receive<J1939PgnResponseProgressMessage>(message =>
        {
            log.Info($"Cleared faults for node {message.SourceAddress}");
            
            ClearFaultResult result = new()
            {
                Progress = message.Progress.Value,
            };

            var j1939UpdateMessage = new J1939ClearFaultsProgressMessage(message.Progress, result);

            replyTo!.Tell(j1939UpdateMessage);
        });

        Receive<J1939PgnCompletedMessage>(message =>
        {
            log.Info("J1939 Clear faults completed.");

            var j1939UpdateMessage = new J1939ClearFaultsCompletedMessage(message.Progress);

            replyTo!.Tell(j1939UpdateMessage);
        });

        Receive<J1939PgnReadoutErroredMessage>(message =>
        {
            log.Error($"Error cleaning J1939 faults: {message.Exception}");

            // The progress reached so far travels with the exception.
            var j1939UpdateMessage = new ErroredMessage(message.Exception, message.Progress);

            replyTo!.Tell(j1939UpdateMessage);
        });
    }

    private static J1939PgnMessage CreatePgnRequestMessage(byte address, int pgn)
    {
        return new J1939PgnMessage(address, pgn, 6, FaultDetectionTimeMs, true, false);
    }
}
