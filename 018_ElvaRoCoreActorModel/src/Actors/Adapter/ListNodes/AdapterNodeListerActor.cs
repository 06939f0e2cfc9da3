/*
 * Fans a node-listing request out to per-protocol bus actors and merges their replies into one
 * progress stream for the requester. The actor waits in Idle until an AdapterListNodesMessage
 * arrives. OnMessage builds one bus message per usable bus actor, sends them with itself as the
 * reply target, and switches to Busy with a CompositionProgress sized to the number sent. Busy
 * relays each bus progress, completion or error to the requester and returns to Idle once the
 * composed progress finishes or errors.
 */
using Akka.Actor;
using Akka.DependencyInjection;
using Akka.Routing;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ListNodes;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ProtocolType = ElvaRo.Core.ValueObjects.ArchitectureAggregate.ProtocolType;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.ListNodes;

internal class AdapterNodeListerActor : ProdComActorBase
{
    public AdapterNodeListerActor()
    {
    }

    protected override void PreStart()
    {
        Become(() => Idle());
    }

    private void Idle()
    {
        Receive<AdapterListNodesMessage>(OnMessage);
    }

    /// <summary>
    /// Become replaces the Idle handlers, so while Busy a new AdapterListNodesMessage has no
    /// handler; replyTo and compositionProgress are captured for the current request only.
    /// </summary>
    private void Busy(IActorRef replyTo, CompositionProgress compositionProgress)
    {
        Receive<ErroredMessage>(message =>
        {
            // The error is marked on the shared progress and reported only if the status is then
            // Errored; otherwise the actor stays Busy and keeps collecting bus replies.
            compositionProgress.MarkAsErrored();
            if (compositionProgress.Status != ProgressStatus.Errored) return;

            var erroredMessage = new ErroredMessage(message.Exception, compositionProgress);
            replyTo.Tell(erroredMessage);
            Context.Parent.Tell(erroredMessage);
            Become(() => Idle());
        });

        Receive<BusListNodesProgressMessage>(message =>
        {
            // Sender identifies which bus actor's share of the composed progress is updated.
            compositionProgress.UpdateProgress(Sender, message.Progress);
            replyTo.Tell(new AdapterListNodesProgressMessage(compositionProgress, message.Value));
        });

        Receive<BusListNodesCompletedMessage>(message =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);

            // Until the composed status counts as finished, a bus completion is relayed to the
            // requester as progress only.
            if (compositionProgress.Status.IsFinished())
            {
                var adapterListNodesCompletedMessage = new AdapterListNodesCompletedMessage(compositionProgress);
                replyTo.Tell(adapterListNodesCompletedMessage);

                // The parent is told separately only when it is not already the requester, so it
                // never gets the same completion twice.
                if (!Context.Parent.Equals(replyTo))
                    Context.Parent.Tell(adapterListNodesCompletedMessage);
                Become(() => Idle());
            }
            else
                replyTo.Tell(new AdapterListNodesProgressMessage(compositionProgress));
        });
    }

    private IMessage? CreateBusListNodesMessage(KeyValuePair<IConnectionInformation, IActorRef> busActor,
        AdapterListNodesMessage message, IActorRef replyTo)
    {
        // With no node ids, each bus is asked to list all its nodes; an unsupported protocol
        // throws.
        if (message.NodeIds.IsNullOrEmpty())
            return busActor.Key.ProtocolType switch
            {
                ProtocolType.Iso15765 =>
                    new Iso15765BusListNodesMessage(replyTo, message.Mode),

                ProtocolType.J1587 =>
                    new J1587BusListNodesMessage(replyTo, message.Mode),

                ProtocolType.J1939 =>
                    new J1939BusListNodesMessage(replyTo, message.Mode),

                ProtocolType.Sovd =>
                    new SovdBusListNodesMessage(replyTo, message.Mode),

                _ => throw new ArgumentOutOfRangeException("ProtocolType", $"{busActor.Key.ProtocolType} is NOT supported")
            };

        // Ids are grouped into one list per protocol key, so each key appears once in the
        // dictionary.
        var nodeMap = message.NodeIds
            .GroupBy(ni => ni.Protocol)
            .Select(g => KeyValuePair.Create(g.Key, g.ToList()))
            .ToDictionary();

        // A SOVD bus takes the ISO 15765 ids. For example, ids for ISO 15765 and J1939 with buses
        // ISO 15765, J1587 and SOVD give messages for ISO 15765 and SOVD, and null for J1587.
        var nodeProtocolType = busActor.Key.ProtocolType == ProtocolType.Sovd ? ProtocolType.Iso15765 : busActor.Key.ProtocolType;
        // Null tells OnMessage to skip this bus because no requested id matches its protocol.
        if (!nodeMap.TryGetValue(nodeProtocolType, out var nodeId))
            return null;

        // OfType keeps only the ids of the interface type that this protocol's message takes.
        return busActor.Key.ProtocolType switch
        {
            ProtocolType.Iso15765 =>
                new Iso15765BusListNodesMessage(replyTo, message.Mode, nodeId.OfType<INodeName>().ToList()),

            ProtocolType.J1587 =>
                new J1587BusListNodesMessage(replyTo, message.Mode, nodeId.OfType<IMid>().ToList()),

            ProtocolType.J1939 =>
                new J1939BusListNodesMessage(replyTo, message.Mode, nodeId.OfType<IJ1939NodeId>().ToList()),

            ProtocolType.Sovd =>
                new SovdBusListNodesMessage(replyTo, message.Mode, nodeId.OfType<INodeName>().ToList()),

            _ => throw new ArgumentOutOfRangeException("ProtocolType", $"{busActor.Key.ProtocolType} is NOT supported")
        };
    }

    private void OnMessage(AdapterListNodesMessage message)
    {
        // The requester gets an empty progress at once, before any check can fail.
        message.ReplyTo.Tell(
            new AdapterListNodesProgressMessage(EmptyProgress.Instance));

        // Self is the reply target so bus results come back here to be merged. The query is lazy,
        // so an exception from CreateBusListNodesMessage surfaces at ToList, before any bus actor
        // is told.
        var busMessages = message.BusActors.Select(busActor =>
                    new { busActor, msg = CreateBusListNodesMessage(busActor, message, Self) })
                .Where(a => a.msg != null)
                .Select(a => new { busActor = a.busActor.Value, a.msg })
                .ToList();

        // No bus could take the request, so the error lists every offered protocol and the actor
        // stays Idle.
        if (busMessages.IsNullOrEmpty())
        {
            var erroredMessage = new ErroredMessage(
                new SupportedProtocolsNotFoundException(message.BusActors.Select(x => x.Key.ProtocolType).ToList()),
                ErroredProgress.Instance);

            message.ReplyTo.Tell(erroredMessage);
            if (!Context.Parent.Equals(message.ReplyTo))
                Context.Parent.Tell(erroredMessage);
            return;
        }

        foreach (var busMessage in busMessages)
        {
            busMessage.busActor.Tell(busMessage.msg);
        }

        // The progress is sized to the buses actually told, not to all offered bus actors.
        var compositionProgress = new CompositionProgress(busMessages.Count);

        Become(() => Busy(message.ReplyTo, compositionProgress));
    }
}
