using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListFaults;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.J1939.Engine;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.J1939;

/// <summary>
/// Lists J1939 faults by requesting the diagnostic messages that the fault properties select and
/// reporting every DTC of each answer as a fault result; DM1 answers also carry the lamp states.
/// </summary>
internal class J1939FaultListerActor : ProdComActorBase
{
    private static readonly TimeSpan FaultDetectionTimeMs = TimeSpan.FromMilliseconds(1500);

    /// <summary>
    /// The diagnostic message read for each fault property, and the status its DTCs are given.
    /// </summary>
    private static readonly IReadOnlyList<(J1939FaultProperties Property, int Pgn, J1939Status Status)> DiagnosticMessages =
    [
        (J1939FaultProperties.Active, J1939Definitions.PgnDm1, J1939Status.Active),
        (J1939FaultProperties.PreviouslyActive, J1939Definitions.PgnDm2, J1939Status.PreviouslyActive),
        (J1939FaultProperties.Pending, J1939Definitions.PgnDm27, J1939Status.Pending),
        (J1939FaultProperties.EmissionActive, J1939Definitions.PgnDm12, J1939Status.EmissionRelatedActive),
        (J1939FaultProperties.EmissionPending, J1939Definitions.PgnDm6, J1939Status.EmissionRelatedPending),
        (J1939FaultProperties.EmissionPreviouslyActive, J1939Definitions.PgnDm23, J1939Status.EmissionRelatedPreviouslyActive),
        (J1939FaultProperties.EmissionPermanent, J1939Definitions.PgnDm28, J1939Status.EmissionPermanent),
    ];

    private readonly ILogService log;

    private J1939ListFaultsMessage? request;
    private Dictionary<IJ1939AcknowledgeCacheKey, J1939Acknowledge> acknowledgeCache = [];
    private bool isAcknowledgeCacheChanged;

    public J1939FaultListerActor(ILogService log)
    {
        ArgumentNullException.ThrowIfNull(log);
        this.log = log;

        Become(Idle);
    }

    private void Idle()
    {
        Receive<J1939ListFaultsMessage>(message =>
        {
            request = message;
            acknowledgeCache = message.AcknowledgeCache?.ToDictionary(entry => entry.Key, entry => entry.Value) ?? [];
            isAcknowledgeCacheChanged = false;

            var pgns = CreatePgnRequestMessages(message);

            // Nothing to ask for: the listing is complete at once.
            if (pgns.Count == 0)
            {
                var progress = new SingleProgress();
                progress.MarkAsCompleted();
                message.ReplyTo.Tell(new J1939ListFaultsCompletedMessage(progress));
                return;
            }

            message.MessengerCoordinatorActor.Tell(new J1939ConnectionMessage(message.Connection, Self));
            message.MessengerCoordinatorActor.Tell(new J1939PgnRequestMessage(pgns, Self));

            Become(Busy);
        });
    }

    private void Busy()
    {
        Receive<J1939PgnResponseProgressMessage>(OnPgnResponseProgress);

        Receive<J1939PgnCompletedMessage>(message =>
        {
            log.Info("J1939 list faults completed.");

            // The bus keeps the cache, so it hears of new acknowledgements before the completion.
            if (isAcknowledgeCacheChanged)
            {
                request!.ReplyTo.Tell(new J1939AcknowledgeCacheMessage(acknowledgeCache));
            }

            request!.ReplyTo.Tell(new J1939ListFaultsCompletedMessage(message.Progress));

            Become(Idle);
        });

        Receive<J1939PgnReadoutErroredMessage>(message =>
        {
            log.Error($"Error listing J1939 faults: {message.Exception}");

            request!.ReplyTo.Tell(new ErroredMessage(message.Exception, message.Progress));
        });
    }

    /// <summary>
    /// One request per selected diagnostic message and address: the global address for a
    /// vehicle-wide listing or when no nodes are given, else each node's own address. A message a
    /// node has refused before (NACK in the acknowledge cache) is not asked for again.
    /// </summary>
    private List<J1939PgnMessage> CreatePgnRequestMessages(J1939ListFaultsMessage message)
    {
        IReadOnlyList<byte> addresses = message.IsVehicleListFault || message.Nodes.IsNullOrEmpty()
            ? [J1939Definitions.DaGlobalAddress]
            : message.Nodes.Select(node => node.Id.SourceAddress).ToList();

        return DiagnosticMessages
            .Where(dm => message.FaultProperties.HasFlag(dm.Property))
            .SelectMany(dm => addresses.Select(address => (dm.Pgn, Address: address)))
            .Where(request => !acknowledgeCache.TryGetValue(new J1939AcknowledgeCacheKey(request.Address, request.Pgn), out var acknowledge)
                              || acknowledge != J1939Acknowledge.NACK)
            .Select(request => new J1939PgnMessage(request.Address, request.Pgn, J1939Definitions.DmDefaultPrio, FaultDetectionTimeMs))
            .ToList();
    }

    private void OnPgnResponseProgress(J1939PgnResponseProgressMessage message)
    {
        var replyTo = request!.ReplyTo;
        var isAnswered = false;
        var status = DiagnosticMessages.FirstOrDefault(dm => dm.Pgn == message.Pgn).Status;

        foreach (var response in message.Response ?? [])
        {
            if (response.AcknowledgeStatus != J1939Acknowledge.NA)
            {
                acknowledgeCache[new J1939AcknowledgeCacheKey(response.SourceAddress, message.Pgn)] = response.AcknowledgeStatus;
                isAcknowledgeCacheChanged = true;
                continue;
            }

            var data = response.Response?.Data;
            if (data is null || data.Length < 2)
            {
                continue;
            }

            // DM1 holds the lamp states the node shows now.
            ILamps? lamps = message.Pgn == J1939Definitions.PgnDm1 ? new Lamps(data) : null;
            var faults = ReadFaults(GetNodeId(response.SourceAddress), data, status);

            foreach (var fault in faults)
            {
                replyTo.Tell(new J1939ListFaultsProgressMessage(message.Progress,
                    new J1939FaultResult { Fault = fault, Lamps = lamps!, Progress = message.Progress.Value }));
                isAnswered = true;
            }

            if (faults.Count == 0 && lamps is not null)
            {
                replyTo.Tell(new J1939ListFaultsProgressMessage(message.Progress,
                    new J1939FaultResult { Lamps = lamps, Progress = message.Progress.Value }));
                isAnswered = true;
            }
        }

        // Progress still moves when an answer held no fault.
        if (!isAnswered)
        {
            replyTo.Tell(new J1939ListFaultsProgressMessage(message.Progress,
                new J1939FaultResult { Progress = message.Progress.Value }));
        }
    }

    private IJ1939NodeId GetNodeId(byte sourceAddress)
    {
        return request!.Nodes?.FirstOrDefault(node => node.Id.SourceAddress == sourceAddress)?.Id
               ?? new J1939NodeId(sourceAddress);
    }

    /// <summary>
    /// After the two lamp bytes each DTC takes four bytes: SPN and FMI in the first three, the
    /// occurrence count in the low seven bits of the fourth. SPN 0 with FMI 0 stands for no DTC and
    /// all ones for padding. Only the asked-for fault identifiers are kept when any are given.
    /// </summary>
    private List<IJ1939Fault> ReadFaults(IJ1939NodeId nodeId, byte[] data, J1939Status status)
    {
        var faultIdentifiers = request!.FaultIdentifiers?.OfType<IJ1939FaultIdentifier>().ToList();
        var faults = new List<IJ1939Fault>();

        for (var i = 2; i + 4 <= data.Length; i += 4)
        {
            var dtc = data[i..(i + 4)];
            if (dtc.Take(3).All(b => b == 0) || dtc.All(b => b == 0xFF))
            {
                continue;
            }

            var fault = new J1939Fault(nodeId, new J1939FaultIdentifier(dtc), status, (byte)(dtc[3] & 0x7F));
            if (faultIdentifiers.IsNullOrEmpty() || faultIdentifiers!.Contains(fault.Identifier))
            {
                faults.Add(fault);
            }
        }

        return faults;
    }
}
