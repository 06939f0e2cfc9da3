/*
 * Serves one kind of request: it asks the SOVD service for a connection's node results and reports
 * them back. Optionally it narrows those results to the requested node ids. The requester gets
 * progress, per-result progress, and then a completion or error message. Every successful node
 * gets the request's connection information and is handed to the parent for caching. The parent
 * also gets the final completion or error message when it is not itself the requester, so it hears
 * each outcome once.
 */
using Akka.Actor;
using Akka.DependencyInjection;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ListNodes;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.Exceptions;
using Sovd.Types.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListNodes;

/// <summary>
/// Handles listing nodes from ISO 15765 endpoints using SOVD.
/// This actor processes endpoint information and retrieves all node information.
/// Cannot be abstracted any further because the underlying serivce communication is totally different. 
/// </summary>
internal class SovdBusNodeListerActor(
    ISovdService sovdService,
    ILogService logService,
    IMapperService mapperService) : BusNodeListerActorBase<IIso15765SovdNode, INodeName, ISovdConnectionInformation>(mapperService, logService)
{

    /// <summary>
    /// Used twice: progress jumps to this value once the fetch returns, and the same amount is then
    /// split evenly across the results in HandleResultList.
    /// </summary>
    private const int TotalProgressOfEndpointConsumption = 50; // 50% of total progress is for endpoint and node querying.

    protected override void PreStart()
    {
        // The actor has a single state, so only SovdBusListNodesMessage is handled from the start.
        Become(Idle);
    }

    private void Idle()
    {
        ReceiveAsync<SovdBusListNodesMessage>(async message =>
        {
            SingleProgress singleProgress = new();
            try
            {
                // An initial progress report goes out before the remote call, so the requester
                // learns the request has started.
                message.ReplyTo.Tell(new BusListNodesProgressMessage(singleProgress));

                var nodes = await RequestFunctionNodeRequestAsync(message, singleProgress);
                singleProgress.UpdateProgress(TotalProgressOfEndpointConsumption);

                IReadOnlyList<ListNodesResult> filteredNodes = nodes;

                if (!message.NodeIds.IsNullOrEmpty())
                {
                    // Error entries carry no node, so they are kept explicitly and still reach the
                    // requester even when filtering by id.
                    filteredNodes = nodes
                        .Where(lnr => (lnr.Node != null && message.NodeIds.Contains(lnr.Node.Id)) || lnr.Error != null)
                        .ToList();
                }

                // A false result means an errored message was already sent, so returning here
                // prevents a completion message from following it.
                if (!HandleResultList(message, singleProgress, filteredNodes))
                {
                    return;
                }

                singleProgress.MarkAsCompleted();
                var busListNodesCompletedMessage = new BusListNodesCompletedMessage(singleProgress);
                message.ReplyTo.Tell(busListNodesCompletedMessage);

                // Keeps the parent from receiving the same completion twice when it is also the
                // requester.
                if (message.ReplyTo != Context.Parent)
                {
                    Context.Parent.Tell(busListNodesCompletedMessage);
                }
            }
            catch (System.Exception ex)
            {
                // Catches anything thrown above, including an invalid cast in HandleResultList or
                // non-HTTP failures from the service.
                HandleError(ex, MapperService, message.ReplyTo, Self, Context.Parent);
            }
        });
    }

    protected override BusAddNodeToCacheMessage<IIso15765SovdNode>? CreateBusAddNodeToCacheMessage(INode node)
    {
        ArgumentNullException.ThrowIfNull(node, nameof(node));

        // Nodes of any other type produce no cache message, and null is returned instead.
        if (node is not IIso15765SovdNode sovdNode)
        {
            return null;
        }

        return new BusAddNodeToCacheMessage<IIso15765SovdNode>(sovdNode);
    }

    protected void EnrichNode(IIso15765SovdNode node, ISovdConnectionInformation conncetionInformation)
    {
        ArgumentNullException.ThrowIfNull(node, nameof(node));
        ArgumentNullException.ThrowIfNull(conncetionInformation, nameof(conncetionInformation));

        node.SetConnectionInformation(conncetionInformation);
    }

    private async Task<IReadOnlyList<ListNodesResult>> RequestFunctionNodeRequestAsync(SovdBusListNodesMessage message, SingleProgress singleProgress)
    {
        try
        {
            // Only HttpCommunicationException is turned into a result, as a one-element list
            // holding that error; other exceptions propagate to the catch in Idle.
            return await sovdService.GetNodeFunctionRequestAsync(message.Connection).ConfigureAwait(false);
        }
        catch (HttpCommunicationException httpComEx)
        {
            ListNodesResult listNodesResult = new()
            {
                Error = httpComEx,
            };
            return [listNodesResult];
        }
    }

    private bool HandleResultList(SovdBusListNodesMessage message, SingleProgress singleProgress, IReadOnlyList<ListNodesResult> listNodeResultList)
    {
        var withNodeList = listNodeResultList.Where(x => x.Error == null).ToList();
        var withErrorList = listNodeResultList.Where(x => x.Error != null).ToList();
        var totalListCount = withNodeList.Count + withErrorList.Count;

        // Integer division: 3 results give 50 / 3 = 16 each, so progress reaches 98 before
        // MarkAsCompleted; with no results it is 0.
        uint progressOfEachNode = (uint)(totalListCount > 0 ? TotalProgressOfEndpointConsumption / totalListCount : 0);

        // All errors in node lists
        foreach (var withError in withErrorList)
        {
            // Errors are reported first, and each one advances progress by one share.
            singleProgress.UpdateProgress(singleProgress.Value + progressOfEachNode);

            BusListNodesProgressMessage busListNodesProgressMessage = new(singleProgress, withError);
            message.ReplyTo.Tell(busListNodesProgressMessage);
        }

        // Both an empty list and an all-error list end as NoNodesWereFoundException; any error
        // progress messages have already been sent by then.
        if (listNodeResultList.IsNullOrEmpty() || withNodeList.IsNullOrEmpty())
        {
            var errorNodesEmpty = new NoNodesWereFoundException();
            singleProgress.MarkAsErrored();
            var erroredMessage = new ErroredMessage(errorNodesEmpty, singleProgress);
            message.ReplyTo.Tell(erroredMessage);

            if (message.ReplyTo != Context.Parent)
            {
                Context.Parent.Tell(erroredMessage);
            }
            return false;
        }

        // Successful Nodes
        withNodeList.ForEach(result =>
        {
            // The cast throws if a node is not an IIso15765SovdNode, aborting the loop into Idle's
            // catch.
            EnrichNode((IIso15765SovdNode)result.Node!, message.ConnectionInformation);
            singleProgress.UpdateProgress(singleProgress.Value + progressOfEachNode);

            // Add nodes to cache via the parent
            var busAddNodeToCacheMessage = CreateBusAddNodeToCacheMessage(result.Node!);
             // The parent receives the node for caching before the requester sees that node's
             // progress message.
             Context.Parent.Tell(busAddNodeToCacheMessage);

            BusListNodesProgressMessage busListNodesProgressMessage = new(singleProgress, result);
            message.ReplyTo.Tell(busListNodesProgressMessage);

        });
        return true;
    }
}
