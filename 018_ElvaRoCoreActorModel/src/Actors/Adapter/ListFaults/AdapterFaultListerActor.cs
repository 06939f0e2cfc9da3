/*
 * Splits one adapter-level request to list faults into one message per bus connection, sends these
 * to the bus actors, and merges their replies into a single stream for the requester. A bus is
 * asked only if its protocol matches the requested fault identifiers and node ids. The actor
 * starts in Idle and switches to Busy once the bus messages are sent. A CompositionProgress,
 * replaced on every request, tracks each bus's progress. Bus errors and completions go through
 * FinalizeActivity, which sends the requester an errored, progress or completed message and also
 * copies final results to the parent when it is a different actor.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ListFaults;
using ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.SharedKernel.Exceptions;
using System.Diagnostics.CodeAnalysis;
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.ListFaults;

internal class AdapterFaultListerActor(
    [DisallowNull] ILogService logService) : ProdComActorBase
{
    /// <summary>
    /// Assigned in HandleListFaults before any bus message is sent, so every Busy handler and
    /// FinalizeActivity sees the current request's progress.
    /// </summary>
    private CompositionProgress compositionProgress = null!;

    private readonly ILogService logService = logService ?? throw new ArgumentNullException(nameof(logService));

    protected override void PreStart() => Become(Idle);

    private void Idle()
    {
        Receive<AdapterListFaultsMessage>(HandleListFaults);
    }

    private void HandleListFaults(AdapterListFaultsMessage message)
    {
        // Each BusConnections entry pairs connection information with its bus actor. A pair is
        // dropped when CreateBusListFaultsMessage returns null. For example, three connections
        // where one protocol matches neither filter give two pairs.
        List<(IActorRef busActor, IMessage msg)> list = message.BusConnections.Select(busActor => (busActor, msg: CreateBusListFaultsMessage(busActor, message.ProductInformation, message.NodeIds, message.FaultsFilter, message.ShouldReadExtendedData, message.FaultIdentifiers, message.ShouldReadSnapshot, Self))).Where(a => a.msg != null).Select(a => (a.busActor.Value, a.msg!)).ToList();
        // Sized to the number of buses actually contacted, so dropped connections do not count
        // toward completion.
        compositionProgress = new CompositionProgress(list.Count);
        // With no suitable bus, the request fails at once and the actor stays in Idle. The parent
        // is told separately only when it is not already the requester, so it never gets the
        // message twice.
        if (list.Count == 0)
        {
            compositionProgress.MarkAsErrored();
            ErroredMessage msg = new ErroredMessage(new AdapterNotSupportedException("Suitable Actor Not Found."), compositionProgress);
            message.ReplyTo.Tell(msg);
            if (!Context.Parent.Equals(message.ReplyTo))
            {
                Context.Parent.Tell(msg);
            }
        }
        else
        {
            // Switches to Busy before sending, so that bus replies are matched by the Busy
            // handlers. replyTo is captured in the closure for the whole request.
            Become(() => Busy(message.ReplyTo));
            foreach ((IActorRef busActor2, IMessage message2) in list)
            {
                busActor2.Tell(message2);
            }
        }
    }

    private void Busy(IActorRef replyTo)
    {
        // Holds the latest bus error, so a completion finalized after an earlier bus error passes
        // that exception.
        ExceptionBase? exception = null;
        // Records the failing bus in the overall progress, logs the error report and stores the
        // exception. FinalizeActivity then decides from the overall status what to send.
        Receive<ErroredMessage>(delegate (ErroredMessage message)
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            logService.Error("Errored: " + message.Exception.CreateReport());
            exception = message.Exception;
            FinalizeActivity(replyTo, Context.Parent, message.Progress, compositionProgress, message.Exception);
        });
        // Progress messages are not final, so they go only to the requester, together with the
        // bus's own value and the overall progress.
        Receive<BusListFaultsProgressMessage>(delegate (BusListFaultsProgressMessage message)
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            replyTo.Tell(new AdapterListFaultsProgressMessage(compositionProgress, message.Value));
        });
        // Passes any stored bus exception (null if no bus has errored), so an errored result
        // finalized by a completion still carries its cause.
        Receive<BusListFaultsCompletedMessage>(delegate (BusListFaultsCompletedMessage message)
        {
            compositionProgress.UpdateProgress(Sender, message.Progress);
            FinalizeActivity(replyTo, Context.Parent, message.Progress, compositionProgress, exception);
        });
    }

    /// <summary>
    /// The overall status chooses the outcome. Errored sends an error, an unfinished status sends a
    /// progress update, and a finished status sends completion. Only the error and completion
    /// results are copied to a parent that is not the requester.
    /// </summary>
    private void FinalizeActivity(IActorRef replyTo, IActorRef parent, IProgress messageProgress, CompositionProgress compositionProgress, ExceptionBase? exception)
    {
        if (compositionProgress.Status == ProgressStatus.Errored)
        {
            ErroredMessage erroredMessage = new ErroredMessage(exception, compositionProgress);
            replyTo.Tell(erroredMessage);
            if (!parent.Equals(replyTo))
            {
                parent.Tell(erroredMessage);
            }
        }
        else if (!compositionProgress.Status.IsFinished())
        {
            replyTo.Tell(new AdapterListFaultsProgressMessage(compositionProgress));
        }
        else
        {
            AdapterListFaultsCompletedMessage messageToBeSent = new AdapterListFaultsCompletedMessage(compositionProgress);
            replyTo.Tell(messageToBeSent);
            if (!parent.Equals(replyTo))
            {
                parent.Tell(messageToBeSent);
            }
        }
    }

    /// <summary>
    /// Returns null when this bus should not be asked. Without node ids, every supported protocol
    /// gets a message that carries the fault identifiers narrowed to the protocol's interface type.
    /// Iso13400 and Sovd use the ISO 15765 identifier type. An unlisted protocol throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static IMessage? CreateBusListFaultsMessage(KeyValuePair<IConnectionInformation, IActorRef> busActor, IProductInformation productInformation, IReadOnlyList<INodeId> nodeIds, FaultStatusFilter faultsFilter, bool shouldReadExtendedData, IReadOnlyList<IFaultIdentifier>? faultIdentifiers, bool shouldReadSnapshot, IActorRef replyTo)
    {
        if (!CheckFaultIdentifierFilterProtocolMatched(busActor, faultIdentifiers))
        {
            return null;
        }
        if (nodeIds == null || !nodeIds.Any())
        {
            return busActor.Key.ProtocolType switch
            {
                ProtocolType.Iso15765 => new Iso15765BusListFaultsMessage(replyTo, productInformation, faultsFilter, shouldReadExtendedData, faultIdentifiers?.OfType<IIso15765FaultIdentifier>().ToList()!, shouldReadSnapshot),
                ProtocolType.J1587 => new J1587BusListFaultsMessage(replyTo, productInformation, faultsFilter, shouldReadExtendedData, faultIdentifiers?.OfType<IJ1587FaultIdentifier>().ToList()!, shouldReadSnapshot),
                ProtocolType.J1939 => new J1939BusListFaultsMessage(replyTo, null, faultIdentifiers?.OfType<IJ1939FaultIdentifier>().ToList()!),
                ProtocolType.Iso13400 => new Iso13400BusListFaultsMessage(replyTo, productInformation, faultsFilter, shouldReadExtendedData, faultIdentifiers?.OfType<IIso15765FaultIdentifier>().ToList()!, shouldReadSnapshot),
                ProtocolType.Sovd => new SovdBusListFaultsMessage(replyTo, productInformation, faultsFilter, shouldReadExtendedData, faultIdentifiers?.OfType<IIso15765FaultIdentifier>().ToList()!, shouldReadSnapshot),
                _ => throw new ArgumentOutOfRangeException("ProtocolType", $"{busActor.Key.ProtocolType} is NOT supported"),
            };
        }
        // Groups the requested node ids by protocol. For example, nodes [Iso15765 A, J1939 B] give
        // two keys, so a J1587 bus finds no entry and is skipped.
        Dictionary<ProtocolType, List<INodeId>> dictionary = nodeIds.GroupBy((INodeId ni) => ni.Protocol).Select((IGrouping<ProtocolType, INodeId> g) => KeyValuePair.Create(g.Key, g.ToList())).ToDictionary(k => k.Key, v => v.Value);
        // A Sovd bus is matched against Iso15765 node ids, because its message takes INodeName
        // nodes the same way Iso15765 does.
        ProtocolType key = ((busActor.Key.ProtocolType == ProtocolType.Sovd) ? ProtocolType.Iso15765 : busActor.Key.ProtocolType);
        if (!dictionary.ContainsKey(key))
        {
            return null;
        }
        // This node list is further narrowed by type for each protocol, so node ids of the right
        // protocol but the wrong interface are silently left out.
        List<INodeId> second = dictionary[key];
        return busActor.Key.ProtocolType switch
        {
            ProtocolType.Iso15765 => new Iso15765BusListFaultsMessage(replyTo, productInformation, faultsFilter, shouldReadExtendedData, faultIdentifiers?.OfType<IIso15765FaultIdentifier>().ToList()!, shouldReadSnapshot, second.OfType<INodeName>().ToList()),
            ProtocolType.J1587 => new J1587BusListFaultsMessage(replyTo, productInformation, faultsFilter, shouldReadExtendedData, faultIdentifiers?.OfType<IJ1587FaultIdentifier>().ToList()!, shouldReadSnapshot, null, second.OfType<IMid>().ToList()),
            ProtocolType.J1939 => new J1939BusListFaultsMessage(replyTo, second.OfType<IJ1939NodeId>().ToList(), faultIdentifiers?.OfType<IJ1939FaultIdentifier>().ToList()!),
            ProtocolType.Iso13400 => new Iso13400BusListFaultsMessage(replyTo, productInformation, faultsFilter, shouldReadExtendedData, faultIdentifiers?.OfType<IIso15765FaultIdentifier>().ToList()!, shouldReadSnapshot, second.OfType<INodeName>().ToList()),
            ProtocolType.Sovd => new SovdBusListFaultsMessage(replyTo, productInformation, faultsFilter, shouldReadExtendedData, faultIdentifiers?.OfType<IIso15765FaultIdentifier>().ToList()!, shouldReadSnapshot, second.OfType<INodeName>().ToList()),
            _ => throw new ArgumentOutOfRangeException("ProtocolType", $"{busActor.Key.ProtocolType} is NOT supported"),
        };
    }

    /// <summary>
    /// Returns true when no fault identifiers are given. Otherwise it returns true only if at least
    /// one identifier's protocol equals the bus protocol, with Sovd treated as Iso15765. For
    /// example, only J1939 identifiers exclude an Iso15765 bus.
    /// </summary>
    private static bool CheckFaultIdentifierFilterProtocolMatched(KeyValuePair<IConnectionInformation, IActorRef> busActor, IReadOnlyList<IFaultIdentifier>? faultIdentifiers)
    {
        if (faultIdentifiers.IsNullOrEmpty())
        {
            return true;
        }
        Dictionary<ProtocolType, List<IFaultIdentifier>> dictionary = faultIdentifiers!.GroupBy((IFaultIdentifier fi) => fi.Protocol).Select((IGrouping<ProtocolType, IFaultIdentifier> g) => KeyValuePair.Create(g.Key, g.ToList())).ToDictionary(k => k.Key, v => v.Value);
        ProtocolType key = ((busActor.Key.ProtocolType == ProtocolType.Sovd) ? ProtocolType.Iso15765 : busActor.Key.ProtocolType);
        return dictionary.ContainsKey(key);
    }
}
