/*
 * Runs a file transfer to a node over every matching bus actor and merges their progress into one
 * composition. Idle checks two things: the node's protocol must be in the supported list, which
 * holds only ISO 15765, and at least one bus actor must use a supported protocol. Idle then sizes
 * a CompositionProgress to the number of matching buses and sends each bus a protocol-specific
 * transfer message with this actor as reply target. After that, Busy attributes each bus reply to
 * its sender. It relays progress to the requester, and reports completion or error to both the
 * requester and the parent once the composition status allows.
 */
using System.Diagnostics.CodeAnalysis;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.TransferFiles;
using ElvaRo.Core.ActorModel.Messages.Bus.TransferFiles;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.TransferFiles;

internal class AdapterFileTransfererActor : ProdComActorBase
{
    private readonly IMapperService mapperService;
    private readonly ILogService logService;
    private CompositionProgress? compositionProgress;

    public AdapterFileTransfererActor(
        [DisallowNull] IMapperService mapperService,
        [DisallowNull] ILogService logService)
    {
        // Both services are required because the error path logs and hands the mapper to
        // HandleError.
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(logService);
        this.mapperService = mapperService;
        this.logService = logService;
    }

    #region Actor lifecycle methods

    protected override void PreStart()
    {
        Become(() => Idle());
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Handles all supported protocols by the adapter.
    /// </summary>
    private static readonly IReadOnlyList<ProtocolType> supportedProtocols =
    [
        ProtocolType.Iso15765
    ];

    private void Idle()
    {
        Receive<AdapterTransferFilesMessage>(message =>
        {
            try
            {
                // Both the target node's protocol and the bus keys must be supported; either one
                // failing rejects the request.
                var isProtocolSupported = supportedProtocols.Contains(message.NodeId.Protocol);

                var busActors = message.BusActors
                    .Where(ba => supportedProtocols.Contains(ba.Key.ProtocolType))
                    .ToList();

                if (!isProtocolSupported || busActors.IsNullOrEmpty())
                {
                    // This rejection goes only to the requester, not the parent, and it uses the
                    // shared errored progress instance.
                    message.ReplyTo.Tell(new ErroredMessage(
                        new SupportedProtocolsNotFoundException(supportedProtocols),
                        ErroredProgress.Instance));
                    return;
                }

                // Sized by the count of matching buses. For example, two ISO 15765 buses give
                // CompositionProgress(2) and two messages are sent.
                compositionProgress = new CompositionProgress(busActors.Count);
                // CreateBusTransferFilesMessage throws instead of returning null for connection
                // types it does not map, and that exception lands in the catch below.
                foreach (var busActorMessage in busActors
                    .Select(ba => new { ba.Value, command = CreateBusTransferFilesMessage(ba.Key, Self, message.NodeId, message.Path, message.FileInformationList) })
                    .Where(w => w.command is not null)
                    .Select(ba => new { BusActor = ba.Value, Message = ba.command! })
                    .ToList())
                {
                    busActorMessage.BusActor.Tell(busActorMessage.Message);
                }
                // Switches only after every message was sent, so a throw during creation or
                // sending leaves the actor in Idle.
                Become(() => Busy(message.ReplyTo));
            }
            catch (Exception exception)
            {
                // The exception report is logged before delegation.
                logService.Error("Errored: " + exception.CreateReport());
                HandleError(ErroredProgress.Instance, exception, mapperService, message.ReplyTo, Self, Context.Parent);
            }
        });
    }

    private void Busy(IActorRef replyTo)
    {
        Receive<ErroredMessage>(message =>
        {
            compositionProgress!.MarkAsErrored();
            // Marking alone does not forward anything; the error is relayed with the composition
            // progress only when its status then reads Errored.
            if (compositionProgress.Status == ProgressStatus.Errored)
            {
                var erroredMessage = new ErroredMessage(message.Exception, compositionProgress);
                replyTo.Tell(erroredMessage);
                Context.Parent.Tell(erroredMessage);
            }
        });

        Receive<BusTransferFilesProgressMessage>(message =>
        {
            // Sender identifies which bus's share of the composition is updated.
            compositionProgress!.UpdateProgress(Sender, message.Progress);
            replyTo.Tell(new AdapterTransferFilesProgressMessage(compositionProgress));
        });

        Receive<BusTransferFilesCompletedMessage>(message =>
        {
            compositionProgress!.UpdateProgress(Sender, message.Progress);
            // A completed bus finishes the whole transfer only when the composition status is
            // finished. Until then the requester gets a progress update reflecting the partial
            // completion.
            if (compositionProgress.Status.IsFinished())
            {
                var completedMessage = new AdapterTransferFilesCompletedMessage(compositionProgress);
                replyTo.Tell(completedMessage);
                Context.Parent.Tell(completedMessage);
            }
            else
            {
                replyTo.Tell(new AdapterTransferFilesProgressMessage(compositionProgress));
            }
        });
    }

    /// <summary>
    /// Maps connection information to the bus message type. The node id is cast to IIso15765NodeId,
    /// so a node id of another type raises InvalidCastException.
    /// </summary>
    private static IMessage? CreateBusTransferFilesMessage(IConnectionInformation connectionInformation, IActorRef replyTo, INodeId nodeId, string path, IReadOnlyList<IFileInformation> fileInformationList) => connectionInformation switch
    {
        IIso15765ConnectionInformation => new Iso15765BusTransferFilesMessage(replyTo, (IIso15765NodeId)nodeId, path, fileInformationList),
        _ => throw new ArgumentOutOfRangeException(nameof(connectionInformation), $"{connectionInformation.ProtocolType} is NOT supported")
    };

    #endregion
}
