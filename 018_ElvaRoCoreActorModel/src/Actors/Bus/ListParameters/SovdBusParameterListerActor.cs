/*
 * Serves SOVD bus parameter-list requests. Each SovdBusListParametersMessage has its inputs sorted
 * into three groups: per-node work, nodes missing from the node-actor map, and broadcast filters.
 * Values are fetched and streamed back to the requester as progress messages. Broadcast codes go
 * to one vehicle-level SOVD call, while each node's parameters are fetched one by one and enriched
 * through a data source built for the request. Fetched errors go out first, then successes, then
 * requested codes that came back nowhere, then a completion that the parent also gets when it is
 * not the requester.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.SharedKernel.Exceptions;
using Sovd.Types.Interfaces;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListParameters;

internal class SovdBusParameterListerActor : ProdComActorBase
{
    private readonly ILogService logService;
    private readonly IMapperService mapperService;
    /// <summary>
    /// Progress budget for one request; ProcessParameterResults splits it evenly across results
    /// using integer division.
    /// </summary>
    private const int TotalProgressOfEndpointConsumption = 100;
    private readonly ISovdService sovdService;
    private readonly ISerializer serializer;
    private readonly IDataSourceFactory dataSourceFactory;

    /// <summary>
    /// Per-node work item. NodeId is the string form, used as the merge key and as the id sent to
    /// the SOVD service; OriginalNodeId is the typed id stamped onto each returned output value.
    /// Only parameter-id filters with a non-blank code pick specific parameters.
    /// </summary>
    private record NodeProcessingContext(string NodeId, INodeId? OriginalNodeId, IReadOnlyList<IListParameterFilter> Filters);

    /// <summary>
    /// A node that was asked for but has no matching key in the message's node-actor map; only its
    /// id ends up in the reported error.
    /// </summary>
    private record NodeNotInCacheContext(INodeId NodeId, IReadOnlyList<IListParameterFilter> Filters);

    public SovdBusParameterListerActor(
        ISovdService sovdService,
        ILogService logService,
        IMapperService mapperService,
        ISerializer serializer,
        IDataSourceFactory dataSourceFactory)
    {
        this.logService = logService;
        this.mapperService = mapperService;
        this.sovdService = sovdService;
        this.serializer = serializer;
        this.dataSourceFactory = dataSourceFactory;
    }

    /// <summary>
    /// The actor has a single behaviour; Idle is installed on start and never replaced.
    /// </summary>
    protected override void PreStart() => this.Become(() => this.Idle());

    /// <summary>
    /// Akka.NET's ReceiveAsync holds back the mailbox until the returned task finishes, so requests
    /// are handled one at a time and progress from two requests never interleaves. The null
    /// argument means no filter predicate.
    /// </summary>
    private void Idle() => this.ReceiveAsync<SovdBusListParametersMessage>(this.HandleListParametersAsync, null);

    private async Task HandleListParametersAsync(SovdBusListParametersMessage message)
    {
        // One progress object per request; every progress, errored and completed message below
        // carries this same instance, so its value grows as results are sent.
        SingleProgress singleProgress = new SingleProgress();

        try
        {
            // The first reply goes out before any lookup or SOVD call, so the requester hears back
            // before the slow work starts.
            message.ReplyTo.Tell(new BusListParametersProgressMessage(singleProgress));

            (IReadOnlyList<NodeProcessingContext> nodesToProcess,
                IReadOnlyList<NodeNotInCacheContext> nodesNotInCache,
                IReadOnlyList<IListParameterFilter> broadcastFilters) = this.GetNodesToProcess(message);

            // Nodes missing from the node-actor map are reported straight away, each as its own
            // progress message, before any fetch starts.
            this.ReportNodesNotInCache(message, singleProgress, nodesNotInCache);

            // Built from the message's connection and product information and used only to enrich
            // node-specific parameters, never broadcast ones.
            IDataSource dataSource = this.dataSourceFactory.CreateDataSource(message.ConnectionInformation, message.ProductInformation);
            List<ListParametersResult> allParameterResults = await FetchAllParametersAsync(message.Connection, nodesToProcess, broadcastFilters, singleProgress, dataSource);

            // When both lists are empty the fetch above made no calls and returned an empty list.
            // The request then ends with an errored message instead of a completion, even if
            // not-in-cache errors were already sent.
            if (nodesToProcess.IsNullOrEmpty() && broadcastFilters.IsNullOrEmpty())
            {
                this.ReportNoNodesToProcess(message, singleProgress);
                return;
            }

            // The reporting order is fixed: fetched errors, fetched successes,
            // requested-but-missing codes, then completion.
            HashSet<string> requestedParameterIds = GetRequestedParameterIds(nodesToProcess, broadcastFilters);
            this.ProcessParameterResults(message, singleProgress, allParameterResults);
            this.ReportMissingParameters(message, singleProgress, requestedParameterIds, allParameterResults);
            this.ReportCompleted(message, singleProgress);
        }
        catch (Exception ex)
        {
            // Anything not caught lower down ends the request here with no completion message.
            // This includes a non-HTTP failure from a node's metadata call or a failure while
            // grouping inputs.
            HandleError(ex, this.mapperService, message.ReplyTo, this.Self, UntypedActor.Context.Parent);
        }
    }

    /// <summary>
    /// Collects the codes the caller named explicitly, from node filters and broadcast filters
    /// alike, compared case-insensitively so "abc" and "ABC" count once. A node asked for without
    /// codes adds nothing here, so its all-parameters result is never checked for gaps.
    /// </summary>
    private static HashSet<string> GetRequestedParameterIds(
        IReadOnlyList<NodeProcessingContext> nodesToProcess,
        IReadOnlyList<IListParameterFilter> broadcastFilters)
    {
        HashSet<string> requestedIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        if (!nodesToProcess.IsNullOrEmpty())
        {
            foreach (NodeProcessingContext node in nodesToProcess)
            {
                foreach (IParameterIdFilter filter in node.Filters.OfType<IParameterIdFilter>())
                {
                    if (filter?.ParameterId is IDoid doid && !string.IsNullOrWhiteSpace(doid.Code))
                    {
                        requestedIds.Add(doid.Code);
                    }
                }
            }
        }

        if (!broadcastFilters.IsNullOrEmpty())
        {
            foreach (IParameterIdFilter filter in broadcastFilters.OfType<IParameterIdFilter>())
            {
                if (filter?.ParameterId is IDoid doid && !string.IsNullOrWhiteSpace(doid.Code))
                {
                    requestedIds.Add(doid.Code);
                }
            }
        }

        return requestedIds;
    }

    /// <summary>
    /// Compares the requested codes with the ids of every returned result, successful or failed,
    /// and sends one error per code found in none. Example: requested {A, b} and results with ids B
    /// and C give the difference {A}, so one MissingParameterException for A is sent.
    /// </summary>
    private void ReportMissingParameters(
        SovdBusListParametersMessage message,
        SingleProgress singleProgress,
        HashSet<string> requestedParameterIds,
        IReadOnlyList<ListParametersResult> allParameterResults)
    {
        // Nothing to check when no explicit codes were asked for, as in a request that lists all
        // parameters of each node.
        if (requestedParameterIds.IsNullOrEmpty())
        {
            return;
        }

        HashSet<string> foundParameterIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (ListParametersResult result in allParameterResults)
        {
            if (result.Parameter?.Id is IDoid doid && !string.IsNullOrWhiteSpace(doid.Code))
            {
                foundParameterIds.Add(doid.Code);
            }
        }

        // Except yields the requested spelling, so the reported Doid matches what the caller sent
        // rather than how SOVD spells it.
        List<string> missingParameterIds = requestedParameterIds
            .Except(foundParameterIds, StringComparer.OrdinalIgnoreCase)
            .ToList();

        if (missingParameterIds.IsNullOrEmpty())
        {
            return;
        }

        this.logService.Warn($"Missing {missingParameterIds.Count} requested parameters: {string.Join(", ", missingParameterIds)}");

        foreach (string missingParameterId in missingParameterIds)
        {
            // The stub Parameter carries only the code so the caller can match the error to its
            // request; the progress value is not advanced for missing codes.
            Doid missingDoid = new Doid { Code = missingParameterId };
            MissingParameterException missingParameterException = new MissingParameterException(missingDoid);
            ListParametersResult missingResult = new ListParametersResult
            {
                Error = missingParameterException,
                Parameter = new Parameter
                {
                    Id = missingDoid,
                }
            };
            message.ReplyTo.Tell(new BusListParametersProgressMessage(singleProgress, missingResult));
        }
    }

    /// <summary>
    /// Each error result here has no Parameter, only the exception built from the node id.
    /// </summary>
    private void ReportNodesNotInCache(
        SovdBusListParametersMessage message,
        SingleProgress singleProgress,
        IReadOnlyList<NodeNotInCacheContext> nodesNotInCache)
    {
        foreach (NodeNotInCacheContext nodeNotInCache in nodesNotInCache)
        {
            NodeNotFoundInCacheException nodeNotFoundInCacheException = new NodeNotFoundInCacheException(nodeNotInCache.NodeId);
            ListParametersResult results = new ListParametersResult { Error = nodeNotFoundInCacheException };
            BusListParametersProgressMessage progressMessage = new BusListParametersProgressMessage(singleProgress, results);
            message.ReplyTo.Tell(progressMessage);
        }
    }

    /// <summary>
    /// Ends a request that produced neither node work nor broadcast filters; the exception carries
    /// no node id since no single node is at fault.
    /// </summary>
    private void ReportNoNodesToProcess(SovdBusListParametersMessage message, SingleProgress singleProgress)
    {
        NodeNotFoundInCacheException nodeNotFoundInCacheException = new NodeNotFoundInCacheException();

        singleProgress.MarkAsErrored();

        ErroredMessage erroredMessage = new ErroredMessage(nodeNotFoundInCacheException, singleProgress);

        message.ReplyTo.Tell(erroredMessage);

        // The parent gets its own copy only when it is not already the requester, so it never
        // receives the same terminal message twice.
        if (message.ReplyTo != UntypedActor.Context.Parent)
        {
            UntypedActor.Context.Parent.Tell(erroredMessage);
        }
    }

    /// <summary>
    /// The shared progress is marked completed before the message is built, so the completion
    /// message carries the completed state.
    /// </summary>
    private void ReportCompleted(SovdBusListParametersMessage message, SingleProgress singleProgress)
    {
        singleProgress.MarkAsCompleted();
        BusListParametersCompletedMessage completedMessage = new BusListParametersCompletedMessage(singleProgress);
        message.ReplyTo.Tell(completedMessage);

        if (message.ReplyTo != UntypedActor.Context.Parent)
        {
            UntypedActor.Context.Parent.Tell(completedMessage);
        }
    }

    /// <summary>
    /// Runs the broadcast request first and then each node in turn, awaiting every call. SOVD
    /// requests for one request therefore run strictly one after another, and results are
    /// concatenated in that order.
    /// </summary>
    private async Task<List<ListParametersResult>> FetchAllParametersAsync(
        ISovdConnection connection,
        IReadOnlyList<NodeProcessingContext> nodesToProcess,
        IReadOnlyList<IListParameterFilter> broadcastFilters,
        SingleProgress singleProgress,
        IDataSource dataSource)
    {
        List<ListParametersResult> allParameterResults = new List<ListParametersResult>();

        // Process broadcast parameters if any
        if (!broadcastFilters.IsNullOrEmpty())
        {
            this.logService.Info("Processing broadcast parameters using vehicle-parameters endpoint");
            var broadcastResults = await this.RequestBroadcastParametersAsync(connection, broadcastFilters, singleProgress);
            allParameterResults.AddRange(broadcastResults);
        }

        // Process node-specific parameters
        if (!nodesToProcess.IsNullOrEmpty())
        {
            this.logService.Info($"Starting parameter listing for {nodesToProcess.Count} nodes");

            foreach (NodeProcessingContext pair in nodesToProcess)
            {
                var parametersResultList = await this.RequestParametersForNodeAsync(connection, pair.NodeId, pair.OriginalNodeId, pair.Filters, singleProgress, dataSource);
                allParameterResults.AddRange(parametersResultList);
            }
        }

        return allParameterResults;
    }

    /// <summary>
    /// Sends the distinct codes of all parameter-id filters in one vehicle-level call. Here
    /// Distinct is case-sensitive and codes are not trimmed, unlike the per-node path, so "abc" and
    /// "ABC" are both sent.
    /// </summary>
    private async Task<IReadOnlyList<ListParametersResult>> RequestBroadcastParametersAsync(
        ISovdConnection connection,
        IReadOnlyList<IListParameterFilter> filters,
        SingleProgress singleProgress)
    {
        try
        {
            // Extract parameter IDs from filters
            List<string> parameterIds = filters
                .OfType<IParameterIdFilter>()
                .Where(x => x?.ParameterId is IDoid doid && !string.IsNullOrWhiteSpace(doid.Code))
                .Select(x => ((IDoid)x.ParameterId).Code)
                .Distinct()
                .ToList();

            if (parameterIds.IsNullOrEmpty())
            {
                this.logService.Debug("No parameter IDs specified for broadcast request");
                return Array.Empty<ListParametersResult>();
            }

            this.logService.Debug($"Fetching {parameterIds.Count} broadcast parameters via vehicle-parameters endpoint");

            return await this.sovdService.GetBroadcastParametersAsync(connection, parameterIds);
        }
        catch (HttpCommunicationException httpEx)
        {
            // An HTTP failure becomes one error result with no Parameter. Each requested broadcast
            // code that no node result supplies is then also flagged as missing.
            this.logService.Error($"HTTP communication error for broadcast parameters: {httpEx.Message}");
            return [new ListParametersResult { Error = httpEx }];
        }
    }

    /// <summary>
    /// The code list comes from the filters or, when none names a code, from the node's metadata.
    /// Each value is mapped to the wrapper domain type, enriched by the data source, mapped back
    /// and tagged with the typed node id. A failure on one parameter becomes an error result and
    /// the loop moves on. An HttpCommunicationException outside the loop, such as from the metadata
    /// call, yields a single error result without a Parameter.
    /// </summary>
    private async Task<IReadOnlyList<ListParametersResult>> RequestParametersForNodeAsync(
        ISovdConnection connection,
        string nodeId,
        INodeId? originalNodeId,
        IReadOnlyList<IListParameterFilter> filters,
        SingleProgress singleProgress,
        IDataSource dataSource)
    {
        List<ListParametersResult> parametersResultList = [];
        try
        {
            // Extract and validate parameter IDs from filters. A node asked for without any
            // parameter code gets every parameter that the node lists.
            var parameterIds = filters.OfType<IParameterIdFilter>().Select(f => f.ParameterId).ToList();
            // The metadata call receives the same filters, and the ids it returns replace the
            // filter ids entirely.
            if (!parameterIds.OfType<IDoid>().Any(doid => !string.IsNullOrWhiteSpace(doid?.Code)))
            {
                parameterIds = (await this.sovdService.GetParameterMetadataAsync(connection, nodeId, filters)).Select(result => result.Parameter?.Id).ToList();
            }

            // Codes are trimmed and upper-cased, and duplicates are dropped on that form, keeping
            // the first original id. Example: ids " p1", "P1" and "p2" give two inputs, P1
            // (keeping the " p1" id) and P2. Non-Doid ids and blank codes are skipped.
            var parameterInputs = parameterIds
                .OfType<IDoid>()
                .Where(doid => !string.IsNullOrWhiteSpace(doid?.Code))
                .Select(doid => new { ParameterId = doid, Code = doid!.Code.Trim().ToUpperInvariant() })
                .DistinctBy(x => x.Code)
                .ToList();

            int fetchedCount = 0;

            // Process each parameter individually to get detailed value and scaling information
            foreach (var parameterInput in parameterInputs)
            {
                string parameterCode = parameterInput.Code;
                ListParametersResult? valueResult = null;
                try
                {
                    this.logService.Debug($"Node {nodeId}: Fetching value for parameter: {parameterCode}");
                    // The normalised code, not the caller's spelling, is what goes to the SOVD
                    // service.
                    valueResult = await this.sovdService.GetParameterValueAsync(connection, nodeId, parameterCode);

                    ElvaRo.ApciPlusWrapper.Domain.IParameter mappedParameter = this.mapperService.Map<ElvaRo.ApciPlusWrapper.Domain.IParameter>(valueResult);

                    ElvaRo.ApciPlusWrapper.Domain.IParameter working = dataSource.EnrichParameter(mappedParameter);

                    ListParametersResult enrichedListParametersResult = this.mapperService.Map<ListParametersResult>(working)!;
                    // If the mapper returns null, this assignment throws and the catch below
                    // records it as a failure for this parameter.
                    enrichedListParametersResult.Progress = valueResult.Progress;

                    // Only node results get the typed id stamped; broadcast results never pass
                    // through here.
                    SetNodeIdOnParameterValues(enrichedListParametersResult, originalNodeId);

                    // Add to node accumulator
                    parametersResultList.Add(enrichedListParametersResult);
                    fetchedCount++;

                    this.logService.Debug($"Node {nodeId}: Successfully fetched parameter {fetchedCount}/{parameterInputs.Count}: {parameterCode}");
                }
                catch (Exception ex)
                {
                    // valueResult is still null when the value call itself threw, so the SOVD
                    // payload is only shown for failures in mapping or enrichment.
                    this.logService.Warn($"[{parameterCode}] Result from Sovd: {this.serializer.SerializeToJson(valueResult, true)}");
                    this.logService.Warn($"Node {nodeId}: Failed to fetch value for parameter {parameterCode}: {ex.CreateReport()}");

                    // Create error result for this parameter
                    ListParametersResult errorResult = new ListParametersResult
                    {
                        Error = new HttpCommunicationException("GET", $"data/{parameterCode}", ex),
                        Parameter = new Parameter { Id = parameterInput.ParameterId }
                    };

                    // Every failure, whatever its type, is wrapped as an HTTP GET error on
                    // data/<code> and keeps the caller's original id. Missing-parameter reporting
                    // therefore treats the code as found.
                    parametersResultList.Add(errorResult);
                }

                // Ensure prior large objects are released for GC before next iteration
                valueResult = null;
            }

            // Counts successes against the deduplicated input count, e.g. 2/3 when one of three
            // codes failed.
            this.logService.Info($"Node {nodeId}: Successfully fetched values for {fetchedCount}/{parameterInputs.Count} parameters");
        }
        catch (HttpCommunicationException httpEx)
        {
            this.logService.Error($"Node {nodeId}: HTTP communication error: {httpEx.CreateReport()}");
            ListParametersResult errorResult = new ListParametersResult { Error = httpEx };
            parametersResultList.Add(errorResult);
        }

        return parametersResultList;
    }

    /// <summary>
    /// Stamps the node id on each output of type ListParameterOutput so the caller can tell which
    /// node a value came from. Other value types are left untouched, and so is the whole result
    /// when it, its values or the id is null.
    /// </summary>
    private static void SetNodeIdOnParameterValues(ListParametersResult result, INodeId? nodeId)
    {
        if (result?.Parameter?.ParameterValues == null || nodeId == null)
        {
            return;
        }

        foreach (ListParameterOutput output in result.Parameter.ParameterValues.OfType<ListParameterOutput>())
        {
            output.NodeId = nodeId;
        }
    }

    /// <summary>
    /// Sends fetched results as progress messages, advancing the shared progress by an equal share
    /// per message. Errors always go out before successes, whatever their order in the list.
    /// </summary>
    private void ProcessParameterResults(
        SovdBusListParametersMessage message,
        SingleProgress singleProgress,
        IReadOnlyList<ListParametersResult> parametersResultList)
    {
        List<ListParametersResult> successfulResults = parametersResultList
            .Where(x => x.Error is null)
            .ToList();
        List<ListParametersResult> errorResults = parametersResultList
            .Where(x => x.Error is not null)
            .ToList();

        int count = successfulResults.Count + errorResults.Count;
        // Integer share of 100 over all results: 3 results give 33 each, ending at 99 before
        // completion. More than 100 results give 0, so the value does not move until completion.
        uint progressIncrement = (uint)(count > 0 ? SovdBusParameterListerActor.TotalProgressOfEndpointConsumption / count : 0);

        // Process error results
        foreach (var errorResult in errorResults)
        {
            singleProgress.UpdateProgress(singleProgress.Value + progressIncrement);
            BusListParametersProgressMessage errorMessage = new BusListParametersProgressMessage(singleProgress, errorResult);
            message.ReplyTo.Tell(errorMessage);
        }

        // Process successful results
        if (parametersResultList.IsNullOrEmpty() || successfulResults.IsNullOrEmpty())
        {
            this.logService.Debug("No parameters found in SOVD response");
            return;
        }

        foreach (var successfulResult in successfulResults)
        {
            // Successes without a Parameter are not sent and do not advance progress.
            if (successfulResult.Parameter is not null)
            {
                singleProgress.UpdateProgress(singleProgress.Value + progressIncrement);
                message.ReplyTo.Tell(new BusListParametersProgressMessage(singleProgress, successfulResult));
            }
        }
    }

    /// <summary>
    /// Splits the inputs into per-node contexts keyed by the node id's string form, nodes not in
    /// the node-actor map, and broadcast filters. Inputs for the same node are merged by
    /// concatenating their filters. Example: (A,[p1]), (A,[p2]) and (no node,[X]) with A in the map
    /// give node A with [p1,p2] and broadcast [X]. If the inputs yield nothing, every mapped node
    /// is listed with no filters.
    /// </summary>
    private (IReadOnlyList<NodeProcessingContext>, IReadOnlyList<NodeNotInCacheContext>, IReadOnlyList<IListParameterFilter>) GetNodesToProcess(SovdBusListParametersMessage message)
    {
        // Create dictionary to hold node-specific parameters
        Dictionary<string, NodeProcessingContext> nodeParameters = new();
        List<NodeNotInCacheContext> nodesNotInCache = new();
        // Collect broadcast parameters (emptyset NodeIds)
        List<IListParameterFilter> broadcastParameters = new();

        IReadOnlyList<IListParameterInput> listParameterInputs = message.ListParameterInputs;
        IReadOnlyDictionary<INode, IActorRef> nodeActors = message.NodeActors;

        if (!listParameterInputs.IsNullOrEmpty())
        {
            foreach (IListParameterInput input in listParameterInputs.Where(input => input?.NodeId is not null).ToList())
            {
                INodeId? nodeId = input.NodeId;
                if (nodeId is null)
                {
                    continue;
                }

                // Check if node actor exists and collect node-specific parameters
                if (!(nodeActors?.Keys.Any(n => nodeId.Equals(n.Id)) ?? false) &&
                    !nodeActors.IsNullOrEmpty())
                {
                    nodesNotInCache.Add(new NodeNotInCacheContext(nodeId, input.ParameterFilters));
                    continue;
                }

                string nodeIdString = nodeId.ToString();
                if (nodeParameters.TryGetValue(nodeIdString, out var existingPair))
                {
                    // Merge filters if node already exists
                    List<IListParameterFilter> combinedFilters = existingPair.Filters
                        .Concat(input.ParameterFilters)
                        .ToList();
                    nodeParameters[nodeIdString] = new NodeProcessingContext(nodeIdString, nodeId, combinedFilters);
                }
                else
                {
                    // Add new node to dictionary
                    nodeParameters[nodeIdString] = new NodeProcessingContext(nodeIdString, nodeId, input.ParameterFilters);
                }
            }

            // Inputs without a node id are broadcast inputs; their filters are pooled together.
            List<IListParameterFilter> broadcastFilters = listParameterInputs
                .Where(input => input?.NodeId is null)
                .SelectMany(input => input.ParameterFilters)
                .ToList();

            if (broadcastFilters.Any())
            {
                // If there are specific ParameterIdFilters, add only those
                if (broadcastFilters.OfType<IParameterIdFilter>().Any(f => f?.ParameterId is IDoid doid && !string.IsNullOrWhiteSpace(doid.Code)))
                {
                    broadcastParameters.AddRange(broadcastFilters);
                }
                // If there are no specific ParameterIdFilters but node actors exist, add broadcast for all nodes
                else if (!nodeActors.IsNullOrEmpty())
                {
                    foreach (var nodeActor in nodeActors)
                    {
                        var nodeId = nodeActor.Key.Id;
                        if (nodeId != null)
                        {
                            var nodeIdString = nodeId.ToString();

                            // Check if this node already has parameters from the list
                            if (nodeParameters.TryGetValue(nodeIdString, out var existingPair))
                            {
                                // Merge filters if node already exists
                                var combinedFilters = existingPair.Filters.Concat(broadcastFilters).ToList();
                                nodeParameters[nodeIdString] = new NodeProcessingContext(nodeIdString, nodeId, combinedFilters);
                            }
                            else
                            {
                                // Add new node to dictionary with broadcast filters
                                nodeParameters[nodeIdString] = new NodeProcessingContext(nodeIdString, nodeId, broadcastFilters);
                            }
                        }
                    }
                }
            }

            // Returns as soon as any list has content, so the code below runs only when inputs
            // were empty or produced nothing usable.
            if (nodeParameters.Any() || nodesNotInCache.Any() || broadcastParameters.Any())
            {
                return (nodeParameters.Values.ToList(), nodesNotInCache, broadcastParameters);
            }
        }

        // If no specific inputs were provided, include all nodes contained within the node->actor map
        if (!nodeActors.IsNullOrEmpty())
        {
            foreach (var nodeActor in nodeActors)
            {
                var nodeId = nodeActor.Key.Id;
                if (nodeId != null)
                {
                    var nodeIdString = nodeId.ToString();

                    // If a node was already added from inputs, skip it
                    if (nodeParameters.ContainsKey(nodeIdString))
                        continue;

                    // Add node with no specific filters (so processing will fetch all parameters)
                    nodeParameters[nodeIdString] = new NodeProcessingContext(nodeIdString, nodeId, Array.Empty<IListParameterFilter>());
                }
            }
        }

        // May return three empty lists, e.g. with no inputs and no node actors; the handler then
        // sends an errored message.
        return (nodeParameters.Values.ToList(), nodesNotInCache, broadcastParameters);
    }
}
