/*
 * Builds Tea2Plus parameter-list requests for ISO 15765 CAN nodes and turns each input into an
 * observable of parameter responses through the APCI Plus service. Broadcast mode sends one
 * vehicle-wide request per input, and node mode sends one request per input addressed to a single
 * known node. Broadcast results carry physical addresses as node ids, so FixNodeIdInParameters
 * rewrites them to node names, and any value still lacking an id gets the requested node's id.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using INodeName = ElvaRo.Core.ValueObjects.NodeAggregate.INodeName;
using IParameter = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleParameter.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Actors.Bus.ListParameters.Broadcast;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using IVehicle = ElvaRo.ApciPlusWrapper.Domain.IVehicle;
using ParameterProperty = ElvaRo.Core.ValueObjects.ParameterAggregate.ParameterProperty;
using ApciParameterProperty = ElvaRo.ApciPlusWrapper.Domain.ParameterProperty;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;
using NodeName = ElvaRo.Core.ValueObjects.NodeAggregate.NodeName;
using ParameterAccessType = ElvaRo.ApciPlusWrapper.Domain.ParameterAccessType;

// ReSharper disable PossibleMultipleEnumeration

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListParameters.Broadcast;

class Iso15765BusParameterListerChildActor :
    BusParameterListerChildActorBase<INodeName, ITea2PlusParameterResponse>
{
    /// <summary>
    /// Supplies a new data source for every request built below.
    /// </summary>
    private readonly IDataSourceFactory dataSourceFactory;
    private readonly InternalOptions internalOptions;

    public Iso15765BusParameterListerChildActor(IApciPlusService apciPlusService,
        IDataSourceFactory dataSourceFactory, IMapperService mapperService, ILogService logService,
        InternalOptions internalOptions) :
        base(apciPlusService, mapperService, logService)
    {
        ArgumentNullException.ThrowIfNull(dataSourceFactory, nameof(dataSourceFactory));
        this.dataSourceFactory = dataSourceFactory;
        // internalOptions is read only when building per-node requests, for the preferred access
        // type.
        this.internalOptions = internalOptions;
    }

    protected override async Task<IReadOnlyList<IObservable<ITea2PlusParameterResponse>>>
        CreateBroadcastObservables(IReadOnlyList<IListParameterInput> inputs, IConnection connection,
            IConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId,
            IReadOnlyList<INode> nodes, ParameterProperty parameterProperty, CancellationTokenSource cancellationTokenSource)
    {
        // Returns null, not an empty list, when there are no inputs.
        if (inputs.IsNullOrEmpty()) return null;
        
        var observables = new List<IObservable<ITea2PlusParameterResponse>>(inputs.Count);
        // Only ISO 15765 CAN nodes are kept, and this one list feeds both the vehicle and the
        // filter mapping of every request.
        var iso15765Nodes = nodes.OfType<IIso15765CanNode>().ToList();

        foreach (var input in inputs)
        {
            var dataSource = dataSourceFactory.CreateDataSource(connectionInformation, productInformation);

            // The filter is mapped from the input together with all ISO nodes, since a broadcast
            // request is not tied to one node.
            var filter = MapperService.Map<IFilterExpression<ITea2PlusParameterFilter>>(input, iso15765Nodes);

            // AbortOnError is false, so the request goes on after an error.
            var request = new Tea2PlusVehicleParameterRequest
            {
                Connection = connection,
                Vehicle = MapperService.Map<IVehicle>(iso15765Nodes),
                Filter = filter,
                Properties = ApciParameterProperty.Value,
                DataSource = dataSource,
                AbortOnError = false
            };

            // May be empty (will use connection information in that case)
            if (!string.IsNullOrWhiteSpace(partnerId))
            {
                // A fingerprint is set only for a non-blank partnerId, so a null or whitespace
                // partnerId leaves it unset.
                request.Fingerprint = MapperService.Map<ITea2PlusFingerprint>(partnerId);
            }

            // Each request is awaited before the next is built, so observables are added in input
            // order and index i matches inputs[i].
            var observable = await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token);

            observables.Add(observable);
        }

        return observables;
    }

    /// <summary>
    /// Builds a new response carrying the input's cancellation flag, error, fingerprints and
    /// results with the given progress, leaving the input unchanged.
    /// </summary>
    protected override ITea2PlusParameterResponse CloneResponse(ITea2PlusParameterResponse input, uint progress)
    {
        return new Tea2PlusParameterResponse
        {
            Cancelled = input.Cancelled,
            Error = input.Error,
            Fingerprints = input.Fingerprints,
            ParameterResults = input.ParameterResults,
            Progress = progress
        };
    }
    
    protected override void FixNodeIdInParameters(IReadOnlyList<IParameter> parameters, IReadOnlyList<INode> nodes, 
        INode requestedNode)
    {
        // Nothing to fix when either list is null or empty.
        if (parameters.IsNullOrEmpty() || nodes.IsNullOrEmpty()) return; // Edge case

        // Maps each node's physical address, wrapped as a node id, to its node name; ToDictionary
        // throws if two keys compare equal.
        var cache = nodes
            .OfType<IIso15765CanNode>()
            .Select(n => new {n, nodeId = (IPhysicalAddressNodeId)new PhysicalAddressNodeId { PhysicalAddress = n.PhysicalAddress }} )
            .Select(na => new {na.n, na.nodeId, na.n.NodeName})
            .ToDictionary(x => x.nodeId, x => x.NodeName);
        
        // The matches are collected with ToList before any NodeId is assigned. Only values whose
        // NodeId is a physical address known in the cache are picked; for example, a value whose
        // address matches a node's PhysicalAddress gets that node's name as its id.
        foreach (var pv in parameters.SelectMany(p => p.ParameterValues.OfType<ListParameterOutput>())
                     .Where(pv => pv.NodeId is IPhysicalAddressNodeId).Select(pv => new {p = (IPhysicalAddressNodeId)pv.NodeId, pv})
                     .Where(a => cache.ContainsKey(a.p)).Select(n => new {n.pv, n.p}).ToList())
        {
            pv.pv.NodeId = (INodeId)(cache[pv.p] ?? NodeName.Empty); // If the node has no name, use an empty one
        }
        
        // If not replaced (with broadcasting), replace with the requested node id
        if (requestedNode != null)
        {
            // Only values with a null NodeId get the requested node's id, so physical addresses
            // that matched no node keep their address.
            parameters.SelectMany(p => p.ParameterValues.OfType<ListParameterOutput>())
                .Where(pv => pv.NodeId == null).Select(pv => new { pv })
                .ToList().ForEach(p => p.pv.NodeId = requestedNode.Id);
        }
    }

    protected override async Task<IReadOnlyList<IObservable<ITea2PlusParameterResponse>>>
        CreateNodeObservables(IReadOnlyList<IListParameterInput> inputs, IConnection connection,
            IConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId,
            IReadOnlyList<INode> nodes, ParameterProperty parameterProperty, CancellationTokenSource cancellationTokenSource)
    {
        // Same null result as the broadcast path when there are no inputs.
        if (inputs.IsNullOrEmpty()) return null;

        var observables = new List<IObservable<ITea2PlusParameterResponse>>(inputs.Count);
        // Keyed by node Id; ToDictionary throws on duplicate ids.
        var nodeCache = nodes.OfType<IIso15765CanNode>().ToDictionary(x => x.Id, x => x);
        
        foreach (var input in inputs)
        {
            // input.NodeId is cast to IIso15765NodeId. An id not in the cache adds an empty
            // observable, so the result list still lines up one-to-one with the inputs.
            if (!nodeCache.ContainsKey((IIso15765NodeId)input.NodeId))
            {
                observables.Add(Observable.Empty<ITea2PlusParameterResponse>());
                continue;
            }
            
            var node = nodeCache[(IIso15765NodeId)input.NodeId];
            
            // If filters exist, replace Node to a found one
            input.ParameterFilters.ToList().ForEach(pf => pf.Node = node);
            
            // Per-node request that also carries the preferred access type from the options; a
            // fresh data source is created for each input.
            var request = new Tea2PlusParameterRequest
            {
                Connection = connection,
                Node = MapperService.Map<ITea2PlusNode>(node),
                Filter = MapperService.Map<IFilterExpression<ITea2PlusParameterFilter>>(input, node),
                Properties = ApciParameterProperty.Value,
                DataSource = dataSourceFactory.CreateDataSource(connectionInformation, productInformation),
                AbortOnError = false,
                PreferredAccessType = MapperService.Map<ParameterAccessType>(internalOptions.PreferredAccessType)
            };

            // May be empty (will use connection information in that case)
            if (!string.IsNullOrWhiteSpace(partnerId))
            {
                request.Fingerprint = MapperService.Map<ITea2PlusFingerprint>(partnerId);
            }

            // Awaited in sequence, like the broadcast path, so the order of the result list
            // follows the inputs.
            var observable = await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token);

            observables.Add(observable);
        }

        return observables;
    }
}
