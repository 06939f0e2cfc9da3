/*
 * Lists diagnostic faults over a SOVD connection when a SovdBusListFaultsMessage arrives, and
 * reports the outcome back as progress messages. The Idle handler drives the flow.
 * RequestFaultsAsync either makes one whole-vehicle call or queries nodes concurrently, and each
 * node fetches either its full fault list (optionally refetching each fault) or only the requested
 * fault codes. Faults fetched per node get their NodeId set from that node. ProcessFaultResults
 * then reports each error and fault, and one SingleProgress instance is shared across all these
 * steps for a request.
 */
using System.Diagnostics.CodeAnalysis;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.Exceptions;
using Sovd.Types.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListFaults;

/// <summary>
/// Actor for fetching faults from an ECU via SOVD (Server-Oriented Vehicle Diagnostics).
/// </summary>
[ExcludeFromCodeCoverage]
[SuppressMessage("Major Code Smell", "S1172:Unused constructor parameters", Justification = "Akka.NET dependency injection requires constructor parameters for actor initialization")]
internal class SovdBusFaultListerActor : ProdComActorBase
{
    /// <summary>
    /// Value the progress is set to once the SOVD calls return, and the numerator used to split
    /// per-result increments in ProcessFaultResults.
    /// </summary>
    private const int TotalProgressOfEndpointConsumption = 100;
    private readonly ILogService logService;
    private readonly ISovdService sovdService;
    private readonly IMapperService mapperService;

    public SovdBusFaultListerActor(ISovdService sovdService, ILogService logService, IMapperService mapperService)
    {
        this.logService = logService;
        this.sovdService = sovdService;
        this.mapperService = mapperService;
    }

    protected override void PreStart()
    {
        // Installs Idle as the actor's behavior at startup, so its message handler is registered.
        Become(() => Idle());
    }

    private void Idle()
    {
        // Each request gets its own SingleProgress, and an initial progress message goes out
        // before any SOVD call. Any exception escaping these steps ends in HandleError instead of
        // a completion message, including the InvalidOperationException from
        // EnrichWithExtendedDataAsync.
        ReceiveAsync<SovdBusListFaultsMessage>(async message =>
        {
            var singleProgress = new SingleProgress();
            try
            {
                message.ReplyTo.Tell(new BusListFaultsProgressMessage(singleProgress));
                IReadOnlyList<FaultResult> faultsResultList = await RequestFaultsAsync(message, singleProgress);
                singleProgress.UpdateProgress(TotalProgressOfEndpointConsumption);

                ProcessFaultResults(message, singleProgress, faultsResultList);

                singleProgress.MarkAsCompleted();
                var completedMessage = new BusListFaultsCompletedMessage(singleProgress);
                message.ReplyTo.Tell(completedMessage);
                // Skips the extra send when the requester is the parent, so the parent does not
                // receive the same completed message twice.
                if (message.ReplyTo != Context.Parent)
                {
                    Context.Parent.Tell(completedMessage);
                }
            }
            catch (Exception e)
            {
                ProdComActorBase.HandleError(e, mapperService, message.ReplyTo, Self, Context.Parent);
            }
        });
    }

    private async Task<IReadOnlyList<FaultResult>> RequestFaultsAsync(SovdBusListFaultsMessage message, SingleProgress singleProgress)
    {
        var allFaultsResults = new List<FaultResult>();

        try
        {
            // A missing connection yields an empty list rather than an error, so the request still
            // completes, just with no faults reported.
            ISovdConnection? connection = message.SovdConnection;
            if (connection is null)
            {
                logService.Warn("SOVD connection not available for fault listing");
                return allFaultsResults;
            }

            IReadOnlyList<string> specificFaultCodes = GetSpecificFaultCodes(message);
            var useSpecificFaultEndpoint = specificFaultCodes.Any();

            // The whole-vehicle endpoint is used only when neither node IDs nor fault codes are
            // given. If codes are given without node IDs, every cached node is queried with the
            // per-code endpoint instead.
            if (message.NodeIds.IsNullOrEmpty() && !useSpecificFaultEndpoint)
            {
                // No node filter - request all faults in entire vehicle using entire-vehicle endpoint
                logService.Debug("Requesting all vehicle faults using the entire-vehicle broadcast endpoint");
                return await this.sovdService
                    .GetVehicleFaultsAsync(
                        connection,
                        message.FaultsFilter,
                        message.ShouldReadExtendedData,
                        message.ShouldReadSnapshot)
                    .ConfigureAwait(false);
            }

            IReadOnlyList<IIso15765SovdNode> nodesToQuery = GetNodesToQuery(message);
            if (nodesToQuery.IsNullOrEmpty())
            {
                logService.Debug("No nodes to query for faults");
                return allFaultsResults;
            }

            // Nodes are queried concurrently. An HttpCommunicationException from one node becomes
            // a single error result for that node, so other nodes' faults are still collected.
            // Other exception types fail the whole Task.WhenAll.
            IReadOnlyList<FaultResult>[] nodeFaultResults = await Task.WhenAll(
            nodesToQuery.Select(async Task<IReadOnlyList<FaultResult>> (node) =>
            {
                try
                {
                    // A node with a null or blank NodeName contributes nothing, not even an error
                    // result.
                    var nodeId = node.NodeName?.ToString();
                    if (string.IsNullOrWhiteSpace(nodeId))
                    {
                        logService.Warn($"Unable to determine nodeId for node: {node}");
                        return Array.Empty<FaultResult>();
                    }

                    // Use specific fault endpoint if fault identifiers are provided
                    if (useSpecificFaultEndpoint)
                    {
                        // Request each specific fault individually and merge results
                        return await RequestSpecificFaultsAsync(connection, nodeId, specificFaultCodes, node, message, singleProgress);
                    }
                    else
                    {
                        return await RequestAllFaultsForNodeAsync(connection, nodeId, node, message, singleProgress);
                    }
                }
                catch (HttpCommunicationException ex)
                {
                    logService.Warn(
                        $"Failed to get faults for node {node}: {ex.Message}");
                    return new List<FaultResult> { new() { Error = ex } };
                }
            }));

            // Flattens the per-node lists in node order; for example, node A with two faults and
            // node B with one error give three results.
            allFaultsResults.AddRange(nodeFaultResults.SelectMany(r => r));
        }
        catch (HttpCommunicationException ex)
        {
            // An HttpCommunicationException outside the per-node handlers, such as one from the
            // whole-vehicle call, leaves a single error result as the method's return.
            allFaultsResults = new List<FaultResult> { new() { Error = ex } };
        }

        return allFaultsResults;
    }

    private async Task<List<FaultResult>> RequestAllFaultsForNodeAsync(ISovdConnection connection, string nodeId, IIso15765SovdNode node, SovdBusListFaultsMessage message, SingleProgress singleProgress)
    {
        var results = new List<FaultResult>();
        logService.Debug($"Requesting all faults for node {nodeId}");
        // Only the message's fault filter is passed here. The extended-data and snapshot flags are
        // handled afterwards in ProcessMappedFaultResultsAsync.
        IReadOnlyList<FaultResult>? mappedResults = await this.sovdService
            .GetFaultsForNodeAsync(
                connection,
                nodeId,
                message.FaultsFilter)
            .ConfigureAwait(false);

        if (!mappedResults.IsNullOrEmpty())
        {
            List<FaultResult> enrichedResults = await ProcessMappedFaultResultsAsync(mappedResults, node, nodeId, connection, message, singleProgress);
            results.AddRange(enrichedResults);
            logService.Debug($"Mapped {results.Count} faults for node {nodeId}");
        }
        return results;
    }

    private async Task<List<FaultResult>> ProcessMappedFaultResultsAsync(IReadOnlyList<FaultResult> mappedResults, IIso15765SovdNode node, string nodeId, ISovdConnection connection, SovdBusListFaultsMessage message, SingleProgress singleProgress)
    {

        var results = new List<FaultResult>();
        // When either flag is set, faults are refetched one after another through the per-fault
        // endpoint, and results without a Fault are dropped. The other branch keeps every mapped
        // result and changes only the NodeId.
        if (message.ShouldReadExtendedData || message.ShouldReadSnapshot)
        {
            // Iterate over mapped faults and fetch extended data for each one by calling the per-fault SOVD endpoint
            foreach (FaultResult mappedResult in mappedResults.Where(r => r.Fault is not null))
            {
                FaultResult enrichedResult = await EnrichWithExtendedDataAsync(mappedResult, node, nodeId, connection);
                results.Add(enrichedResult);
            }
        }
        else
        {
            foreach (FaultResult result in mappedResults)
            {
                if (result.Fault is Iso15765Fault fault)
                {
                    // Populate NodeId from node.NodeName, falling back to node.Id
                    SetNodeIdOnFault(fault, node);
                }
            }

            results.AddRange(mappedResults);
        }

        return results;
    }

    /// <summary>
    /// Enriches a fault with extended data by calling the per-fault SOVD endpoint.
    /// Returns the original result if the per-fault call fails.
    /// </summary>
    private async Task<FaultResult> EnrichWithExtendedDataAsync(FaultResult originalResult, IIso15765SovdNode node, string nodeId, ISovdConnection connection)
    {
        // The null-forgiving access relies on the caller passing only results with a Fault. The
        // type check sits outside the try, so a non-ISO15765 fault escapes both this method and
        // the per-node handler.
        IFault fault = originalResult.Fault!;
        if (fault is not Iso15765Fault iso15765Fault)
        {
            throw new InvalidOperationException("Fault is not ISO15765 on SOVD response.");
        }

        var faultCode = iso15765Fault.Identifier.RawDtc;
        try
        {
            FaultResult? enrichedResult = await this.sovdService
                .GetFaultByCodeAsync(connection, nodeId, faultCode)
                .ConfigureAwait(false);

            // The refetched result replaces the original only when it carries an ISO15765 fault. A
            // null result, another fault type or any exception falls through to returning the
            // original with its NodeId set.
            if (enrichedResult?.Fault is Iso15765Fault iso15765Result)
            {
                // Populate NodeId from node.NodeName, falling back to node.Id
                SetNodeIdOnFault(iso15765Result, node);

                return enrichedResult;
            }
        }
        catch (Exception ex)
        {
            logService.Warn(
                $"Failed to fetch extended data for fault {faultCode ?? "unknown"}, node: {nodeId}: {ex.Message}");
        }

        SetNodeIdOnFault(iso15765Fault, node);
        return originalResult;
    }

    /// <summary>
    /// Sets the NodeId on an ISO15765 fault using the node's NodeName, falling back to its Id.
    /// Also propagates NodeId to the fault's identifier so serialization includes it.
    /// </summary>
    private static void SetNodeIdOnFault(Iso15765Fault fault, IIso15765SovdNode node)
    {
        // When NodeName is null the Id is used instead. The identifier, when it is an
        // Iso15765FaultIdentifier, receives the same value as the fault.
        fault.NodeId = node.NodeName ?? node.Id;
        if (fault.Identifier is Iso15765FaultIdentifier identifier)
        {
            identifier.NodeId = fault.NodeId;
        }
    }

    /// <summary>
    /// Requests specific faults by their diagnostic trouble codes (DTCs) for a node.
    /// </summary>
    /// <remarks>
    /// This method is called when the <see cref="SovdBusListFaultsMessage.FaultIdentifiers"/> collection is non-empty.
    /// This is an optimization that allows the SOVD API to request only the specified faults rather than
    /// fetching all faults for the node, which can significantly improve performance for targeted queries.
    /// </remarks>
    private async Task<List<FaultResult>> RequestSpecificFaultsAsync(
        ISovdConnection connection,
        string nodeId,
        IReadOnlyList<string> faultCodes,
        IIso15765SovdNode node,
        SovdBusListFaultsMessage message,
        SingleProgress singleProgress)
    {
        var results = new List<FaultResult>();

        logService.Debug($"Requesting {faultCodes.Count} specific fault(s) for node {nodeId}");

        // Codes are requested one after another, not concurrently. Only responses carrying an
        // ISO15765 fault are kept, so a node lacking every requested code returns an empty list
        // rather than an error.
        foreach (var faultCode in faultCodes)
        {
            try
            {
                logService.Debug($"Getting fault {faultCode} for node {nodeId}");
                FaultResult? faultResult = await this.sovdService
                    .GetFaultByCodeAsync(connection, nodeId, faultCode)
                    .ConfigureAwait(false);
                if (faultResult?.Fault is Iso15765Fault fault)
                {
                    // Populate NodeId from node.NodeName, falling back to node.Id
                    fault.NodeId = node.NodeName ?? node.Id;
                    if (fault.Identifier is Iso15765FaultIdentifier identifier)
                    {
                        identifier.NodeId = fault.NodeId;
                    }

                    results.Add(faultResult);
                    logService.Debug($"Merged fault {faultCode!} for node {nodeId}");
                }
            }
            catch (HttpCommunicationException ex)
            {
                // An HttpCommunicationException is treated as the code being absent on this node,
                // and the loop moves on to the next code. Other exceptions leave the method.
                logService.Debug($"Fault {faultCode} not found for node {nodeId}: {ex.Message}");
            }
        }

        return results;
    }

    /// <summary>
    /// Extracts the specific fault codes (DTCs) from the fault identifiers in the message.
    /// </summary>
    /// <remarks>
    /// Returns an empty list if no specific fault identifiers are provided, which means
    /// the SOVD API will fetch all faults for the node rather than specific ones.
    /// </remarks>
    private IReadOnlyList<string>
        GetSpecificFaultCodes(SovdBusListFaultsMessage message)
    {
        if (message.FaultIdentifiers.IsNullOrEmpty())
        {
            return Array.Empty<string>();
        }

        var faultCodes = new List<string>();
        // Only ISO15765 identifiers contribute codes. If every identifier is of another type, no
        // codes result and the caller falls back to fetching all faults.
        foreach (var faultIdentifier in message.FaultIdentifiers.OfType<Iso15765FaultIdentifier>())
        {
            faultCodes.Add(faultIdentifier.RawDtc);
        }

        // Duplicates are removed so each code is requested once per node; for example, A, A, B
        // becomes A, B.
        return faultCodes.Distinct().ToList();
    }

    /// <summary>
    /// Filters cached nodes: paired with IActorRef (live sessions), optionally intersected with requested NodeIds.
    /// </summary>
    private IReadOnlyList<IIso15765SovdNode> GetNodesToQuery(SovdBusListFaultsMessage message)
    {
        if (message.NodeActors.IsNullOrEmpty())
        {
            logService.Warn("No cached nodes provided for fault query.");
            return Array.Empty<IIso15765SovdNode>();
        }

        List<IIso15765SovdNode> nodesToQuery = message.NodeActors.Keys.ToList();

        if (!message.NodeIds.IsNullOrEmpty())
        {
            // A node stays only if some requested ID is an INodeName equal to its NodeName. IDs of
            // other types never match, and nodes without a NodeName are dropped. An empty outcome
            // makes RequestFaultsAsync return no faults.
            nodesToQuery = nodesToQuery
                .Where(node => message.NodeIds.Any(nodeId =>
                nodeId is INodeName nodeName &&
                node.NodeName is not null &&
                nodeName.Equals(node.NodeName)))
                .ToList();
        }

        logService.Debug($"Using {nodesToQuery.Count} cached nodes for fault query");
        return nodesToQuery;
    }

    private void ProcessFaultResults(SovdBusListFaultsMessage message, SingleProgress singleProgress, IReadOnlyList<FaultResult> faultsResultList)
    {
        // Results are split by Error. Errors are reported first, then faults, each in its own
        // progress message carrying the shared SingleProgress.
        var faults = faultsResultList.Where(x => x.Error is null).ToList();
        var faultErrors = faultsResultList.Where(x => x.Error is not null).ToList();
        var totalFaults = faults.Count + faultErrors.Count;
        // Uses integer division: three results give 100 / 3 = 33 per message, and zero results
        // give 0, which avoids dividing by zero.
        var progressIncrement = (uint)(totalFaults > 0 ? TotalProgressOfEndpointConsumption / totalFaults : 0);
        foreach (FaultResult faultError in faultErrors)
        {
            singleProgress.UpdateProgress(singleProgress.Value + progressIncrement);
            var errorMessage = new BusListFaultsProgressMessage(singleProgress, faultError);
            message.ReplyTo.Tell(errorMessage);
        }

        // When no successful fault exists, only the error messages above have been sent; Idle
        // still sends the completed message afterwards.
        if (faultsResultList.IsNullOrEmpty() || faults.IsNullOrEmpty())
        {
            logService.Debug("no faults found in SOVD response");
            return;
        }

        foreach (FaultResult fault in faults)
        {
            singleProgress.UpdateProgress(singleProgress.Value + progressIncrement);
            var progressMessage = new BusListFaultsProgressMessage(singleProgress, fault);
            message.ReplyTo.Tell(progressMessage);
        }
    }
}
