/*
 * Lists the nodes on a J1587 bus for its base lister actor by sending a Tea2 node request through
 * the APCI plus service and filtering each response before the base class consumes it. Requested
 * node ids are turned into the MIDs to leave out, and the nodes that come back are narrowed by
 * make and MID and stamped with the connection information.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using ElvaRo.ApciPlusWrapper.Commands.Node;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using System.Collections.Immutable;
using System.Reactive.Linq;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListNodes
{
    /// <summary>
    /// The generic arguments fix the node, id, response, connection-information and connection
    /// types the base class uses for this bus.
    /// </summary>
    internal class J1587BusNodeListerChildActor : BusCanNodeListerActorBase<
        IJ1587Node,
        IMid,
        ITea2NodeResponse,
        Core.ValueObjects.ArchitectureAggregate.IJ1587ConnectionInformation,
        ApciPlusWrapper.Domain.IConnection>
    {
        public J1587BusNodeListerChildActor(
            IApciPlusService apciPlusService,
            IMapperService mapperService,
            Core.Interfaces.ILogService logService,
            ITea2PlusExtendedSessionService tea2PlusExtendedSessionService)
            : base(apciPlusService, mapperService, logService, tea2PlusExtendedSessionService)
        {
        }

        protected override async Task<IObservable<ITea2NodeResponse>> CreateNodeRequestObservable<TMessage>(
            TMessage message,
            CancellationTokenSource cancellationTokenSource)
        {
            // The wrapper has no physical-only flag: leaving SubAssemblies out already lists the
            // physical nodes alone, so ForcePhysical sends the same flags as every other mode.
            Tea2NodeProperties nodeProperties = Tea2NodeProperties.NoCaptions;

            Tea2NodeRequest request = new()
            {
                Connection = message.Connection,
                Properties = new Tea2NodeRequestProperties
                {
                    Flags = nodeProperties
                }
            };

            // With no node ids the exclusion list stays unset, so the whole bus is asked for.
            if (message.NodeIds != null && message.NodeIds.Any())
            {
                // Each id is cast to a byte; for ids {128, 130} the exclusion list becomes 129 and
                // 131 through 254, 125 MIDs.
                IReadOnlyList<byte> midsToExclude = GetMidsToExclude(message.NodeIds
                    .Select(ni => (byte)ni.Value)
                    .ToList());
                request.MidsToExclude = midsToExclude;
            }

            // The filter runs on each emitted response, so the base class only sees narrowed node
            // lists.
            IObservable<ITea2NodeResponse> response = (await ApciPlusService
                .HandleAsync(request, cancellationTokenSource.Token))
                .Select(FilterTea2NodeResponse);

            return response;
        }

        protected override Messages.Bus.ListNodes.BusAddNodeToCacheMessage<IJ1587Node>? CreateBusAddNodeToCacheMessage(INode node)
        {
            // Nodes of any other bus type yield null, leaving nothing to add to the cache.
            if (node is IJ1587Node j1587Node)
            {
                return new Messages.Bus.ListNodes.BusAddNodeToCacheMessage<IJ1587Node>(j1587Node);
            }

            return null;
        }

        private static IReadOnlyList<byte> GetMidsToExclude(IReadOnlyList<byte> midsToInclude)
        {
            return AllMids
                .Except(midsToInclude)
                .ToList();
        }

        /// <summary>
        /// Range(128, 127) gives the bytes 128 to 254 inclusive; a requested id outside that span
        /// has no effect on the exclusion list.
        /// </summary>
        private static readonly IReadOnlyList<byte> AllMids = Enumerable
            .Range(128, 127)
            .Select(i => (byte)i)
            .ToList();

        private static readonly IReadOnlyList<string> AllowedMakes = ["TORRONIX", "MACK4"];
        private static readonly IReadOnlyList<byte> NotAllowedMids = [188, 210];

        private static ITea2NodeResponse FilterTea2NodeResponse(ITea2NodeResponse input)
        {
            // Null input comes back as null, and an empty or missing node list passes through
            // untouched.
            if (input?.Nodes == null || !input.Nodes.Any())
            {
                return input;
            }

            // A node is kept when its make is blank or matches an allowed make after trimming,
            // ignoring case, and its MID is not in the disallowed list.
            List<ITea2Node> filteredNodes = [.. input.Nodes.Where(n => (string.IsNullOrWhiteSpace(n?.Identification?.Make)
                    || AllowedMakes.Contains(n!.Identification!.Make.Trim(), StringComparer.OrdinalIgnoreCase))
                && !NotAllowedMids.Contains(n!.Mid))];

            // Only a concrete Tea2NodeResponse has its node list replaced; any other
            // implementation is returned with its nodes as received.
            if (input is Tea2NodeResponse tea2NodeResponse)
            {
                tea2NodeResponse.Nodes = filteredNodes;
            }

            return input;
        }

        protected override void EnrichNode(IJ1587Node node)
        {
            // A missing node or unset connection information leaves the node unchanged.
            if (node == null || ConnectionInformation == null)
            {
                return;
            }

            node.SetConnectionInformation(ConnectionInformation);
        }

        protected override bool ShouldExtendSession()
        {
            return false;
        }
    }
}
