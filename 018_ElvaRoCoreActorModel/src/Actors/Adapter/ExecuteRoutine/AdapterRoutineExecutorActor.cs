/*
 * Sends a routine-execution request for one node to a matching bus actor and relays that bus's
 * progress, completion or error back to the requester and to the parent actor. In Idle, the actor
 * keeps only the bus actors whose connection passes IsProtocolSupported. It then needs one whose
 * protocol equals the node's protocol, or it replies with an error. Otherwise it builds a
 * protocol-specific bus message and switches to Busy. In Busy, a single CompositionProgress
 * gathers updates per sending bus actor until the work finishes or fails.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.Adapter.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.ExecuteRoutine;

internal class AdapterRoutineExecutorActor : ProdComActorBase
{
    /// <summary>
    /// Starting in Idle means only AdapterExecuteRoutineMessage is handled until a request has been
    /// forwarded.
    /// </summary>
    public AdapterRoutineExecutorActor()
    {
        Become(Idle);
    }

    /// <summary>
    /// Routine code that IsBendix compares case-insensitively, so "bendix_r001" also matches.
    /// </summary>
    const string BendixRoutine = "Bendix_R001";
    /// <summary>
    /// J1939 channel that, together with vendor information and the Bendix routine, admits a
    /// connection whatever its protocol type.
    /// </summary>
    const int Channel2 = 2;

    /// <summary>
    /// We only need the Idle method to handle the AdapterExecuteRoutineMessage.
    /// The Busy method is used to handle the messages from the bus actors.
    /// </summary>
    void Idle()
    {
        Receive<AdapterExecuteRoutineMessage>((message) =>
        {
            var BusActors = message.BusActors
                .Where(ba => IsProtocolSupported(ba.Key, message.RoutineCode))
                .ToList();

            // A node needs a connection of exactly its own protocol.
            var hasMatchingProtocol = BusActors.Exists(ba =>
                ba.Key.ProtocolType == message.NodeId.Protocol);

            if (BusActors is null || !hasMatchingProtocol)
            {
                // Reports the protocols of the filtered connections that also appear in
                // SupportedProtocols. For example, with J1939 and J1587 connections and an
                // Iso15765 node, the exception lists J1939 and J1587; Intersect also drops
                // duplicates.
                var exception = new SupportedProtocolsNotFoundException(BusActors.Select(ba => ba.Key.ProtocolType).Intersect(SupportedProtocols).ToList());
                IMessage erroredMessage = new ErroredMessage(
                    exception,
                    ErroredProgress.Instance);
                message.ReplyTo.Tell(erroredMessage);
                Context.Parent.Tell(erroredMessage);
                // Returning without Become leaves the actor in Idle, so a later request is still
                // handled.
                return;
            }

            // When several connections share the node's protocol, the first one in list order is
            // used.
            var BusActor = BusActors.FirstOrDefault(ba =>
                ba.Key.ProtocolType == message.NodeId.Protocol &&
                IsProtocolSupported(ba.Key, message.RoutineCode));

            IMessage busMessage = CreateBusExecuteRoutineMessage(message, BusActor.Key, message.ProductInformation);
            BusActor.Value.Tell(busMessage);
            // Become replaces the Idle handlers, so replyTo is captured here for all later
            // progress, completion and error replies.
            Become(() => Busy(message.ReplyTo));
        });
    }

    void Busy(IActorRef replyTo)
    {
        // Created once on entering Busy and shared by the three handlers below; updates are keyed
        // by the sending bus actor.
        var compositionProgress = new CompositionProgress();

        Receive<ErroredMessage>((message) =>
        {
            compositionProgress.MarkAsErrored();
            // The error goes to the requester and the parent only if the progress reports Errored
            // after being marked.
            if (compositionProgress.Status == ProgressStatus.Errored)
            {
                var erroredMessage = new ErroredMessage(message.Exception, compositionProgress);

                replyTo.Tell(erroredMessage);
                Context.Parent.Tell(erroredMessage);
            }
        });

        Receive<BusExecuteRoutineProgressMessage>((message) =>
        {
            // Merges this bus actor's progress into the composite, then forwards the composite
            // together with the value carried by the bus message.
            compositionProgress.UpdateProgress(Sender, message.Progress);
            // reply the state of composition
            replyTo.Tell(new AdapterExecuteRoutineProgressMessage(compositionProgress, message.Value));
        });

        Receive<BusExecuteRoutineCompletedMessage>((message) =>
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);

            // Completion is announced to the requester and the parent only once the composite
            // status is finished.
            if (compositionProgress.Status.IsFinished())
            {
                var completedMessage = new AdapterExecuteRoutineCompletedMessage(compositionProgress);

                replyTo.Tell(completedMessage);
                Context.Parent.Tell(completedMessage);
            }
            else
            {
                // reply the state of composition
                replyTo.Tell(new AdapterListParametersProgressMessage(compositionProgress));
            }
        });
    }

    /// <summary>
    /// Crea un mensaje BusExecuteRoutineMessage a partir del mensaje AdapterExecuteRoutineMessage.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    IMessage CreateBusExecuteRoutineMessage(AdapterExecuteRoutineMessage message, IConnectionInformation connectionInformation, IProductInformation productInformation)
    {
        // Builds a routine typed on the node id of each connection kind; `as` yields a null node
        // id if NodeId is not of that type. An unknown connection type throws.
        IRoutine<INodeId> routine = connectionInformation switch
        {
            ISovdConnectionInformation => new Routine<INodeName>(
                message.RoutineCode,
                message.Pcmd,
                message.NodeId as INodeName,
                message.Value,
                message.RequiresManualStop),
            IJ1587ConnectionInformation => new Routine<IMid>(
                message.RoutineCode,
                message.Pcmd,
                message.NodeId as IMid,
                message.Value,
                message.RequiresManualStop),
            IIso15765ConnectionInformation => new Routine<IIso15765NodeId>(
                message.RoutineCode,
                message.Pcmd,
                message.NodeId as IIso15765NodeId,
                message.Value,
                message.RequiresManualStop),
            IJ1939ConnectionInformation => new Routine<IJ1939NodeId>(
                message.RoutineCode,
                message.Pcmd,
                message.NodeId as IJ1939NodeId,
                message.Value,
                message.RequiresManualStop, true),
            _ => throw new ArgumentOutOfRangeException(nameof(connectionInformation), $"{connectionInformation}")
        };

        // Wraps the routine from the first switch in the message for the same connection kind, so
        // each cast matches the routine built there. The SOVD message also carries the connection
        // information and takes productInformation before PartnerId.
        return connectionInformation switch
        {
            ISovdConnectionInformation sovdConnectionInformation => new SovdBusExecuteRoutineMessage(
            Self,
            sovdConnectionInformation,
            productInformation,
                message.PartnerId,
                (IRoutine<INodeName>)routine,
                message.CancellationToken),
            IJ1587ConnectionInformation => new BusExecuteRoutineMessage<IMid>(
                Self,
                message.PartnerId,
                productInformation,
                (IRoutine<IMid>)routine,
                message.CancellationToken),
            IIso15765ConnectionInformation => new BusExecuteRoutineMessage<IIso15765NodeId>(
                Self,
                message.PartnerId,
                productInformation,
                (IRoutine<IIso15765NodeId>)routine,
                message.CancellationToken),
            IJ1939ConnectionInformation => new BusExecuteRoutineMessage<IJ1939NodeId>(
                Self,
                message.PartnerId,
                productInformation,
                (IRoutine<IJ1939NodeId>)routine,
                message.CancellationToken),
            _ => throw new ArgumentOutOfRangeException(nameof(connectionInformation), $"{connectionInformation}")
        };
    }

    /// <summary>
    /// Constante para los protocolos que soporta esta actor.
    /// </summary>
    static readonly IReadOnlyList<ProtocolType> SupportedProtocols =
    [
        ProtocolType.J1939,
        ProtocolType.J1587,
        ProtocolType.Iso15765
    ];


    /// <summary>
    /// Determina si el tipo de protocolo es compatible con una información de conexión.
    /// </summary>
    static bool IsProtocolSupported(IConnectionInformation connectionInformation, string routineCode)
    {
        // compatibilidad para Bendix
        if (connectionInformation is IJ1939ConnectionInformation j1939ConnectionInformation &&
            j1939ConnectionInformation.Channel == Channel2 &&
            j1939ConnectionInformation.VendorConnectionInformation is not null &&
            IsBendix(routineCode))
            return true;

        // protocolo indicado por la información de conexión
        if (SupportedProtocols.Contains(connectionInformation.ProtocolType))
            return true;

        // No Bendix exception applied and the protocol is not among SupportedProtocols.
        return false;
    }

    /// <summary>
    /// Determina si pertenece a una rutina de bendix
    /// </summary>
    static bool IsBendix(string routineCode)
    {
        // A null or empty code is never treated as the Bendix routine.
        if (string.IsNullOrEmpty(routineCode))
            return false;

        // InvariantCultureIgnoreCase makes "BENDIX_R001" and "Bendix_R001" equal.
        return routineCode.Equals(BendixRoutine, StringComparison.InvariantCultureIgnoreCase);
    }
}
