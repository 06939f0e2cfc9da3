/*
 * Lists faults of one ISO 15765 CAN node by turning a list-faults message into one or more
 * Tea2Plus fault requests and merging the response streams into a single observable. Each request
 * is either a status filter for the whole node or a DTC filter for one requested fault. After
 * faults are returned, node ids that are bare physical addresses are replaced with the matching
 * node's name. When specific faults were requested, the results are also filtered by status flags.
 */
using IFault = ElvaRo.Core.ValueObjects.FaultAggregate.IFault;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Commands.Fault;
using ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Node.ListFaults;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dtc = ElvaRo.ApciPlusWrapper.Domain.Dtc;
using INodeName = ElvaRo.Core.ValueObjects.NodeAggregate.INodeName;
using SnapshotRecordNumber = ElvaRo.ApciPlusWrapper.Domain.SnapshotRecordNumber;

namespace ElvaRo.Core.ActorModel.Actors.Node.ListFaults;

/// <summary>
/// Node fault lister for ISO 15765 protocol nodes.
/// </summary>
partial class Iso15765NodeFaultListerActor(IDataSourceFactory dataSourceFactory, IApciPlusService apciPlusService, IMapperService mapperService, ILogService logService)
: NodeFaultListerActorBase<IIso15765CanNode, IIso15765NodeId, IFaultResponse>(apciPlusService, mapperService, logService)
{
    private readonly IDataSourceFactory dataSourceFactory = dataSourceFactory;

    /// <summary>
    /// Base-class hook that only hands off to the Tea2Plus request builder below.
    /// </summary>
    protected override async Task<IObservable<IFaultResponse>> CreateFaultRequestObservable<TMessage>(TMessage message, CancellationTokenSource cancellationTokenSource)
        => await CreateTea2PlusFaultRequestObservable(message, cancellationTokenSource);

    /// <summary>
    /// The optional fault picks the filter: a given identifier yields a DTC filter, null yields the
    /// message's status filter.
    /// </summary>
    private Tea2PlusFaultRequest BuildRequest<TMessage>(TMessage message, ITea2PlusNode node, Iso15765FaultIdentifier fault = null) where TMessage : NodeListFaultsMessage<IIso15765CanNode>
    {
        var request = new Tea2PlusFaultRequest
        {
            Connection = message.Connection,
            Properties = GetFaultProperties(message.ShouldReadExtendedData, message.ShouldReadSnapshot),
            Filter = GetFilter(message.FaultsFilter, fault),
            Node = node
        };

        // A data source is only created when snapshots are read; otherwise DataSource stays unset.
        if(message.ShouldReadSnapshot)
        {
            var dataSource = dataSourceFactory.CreateDataSource(message.ConnectionInformation, message.ProductInformation);
            request.DataSource = dataSource;
        }

        return request;
    }

    private async Task<IObservable<IFaultResponse>> CreateTea2PlusFaultRequestObservable<TMessage>(TMessage message, CancellationTokenSource cancellationTokenSource) where TMessage : NodeListFaultsMessage<IIso15765CanNode>
    {
        // The node is mapped once and the same Tea2PlusNode is shared by every request built
        // below.
        var node = MapperService.Map<Tea2PlusNode>(message.Node);

        List<IObservable<IFaultResponse>> observables = [];

        // With no ISO 15765 identifiers, a single status-filtered request covers the whole node.
        if (message.FaultIdentifiers.OfType<Iso15765FaultIdentifier>().ToList().Count == 0)
        {
            var request = BuildRequest(message, node);
            observables.Add(await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token));
        }
        else
        {
            // Loops over every identifier; one of another type becomes null through the as cast,
            // so its request gets the status filter instead.
            foreach (var fault in message.FaultIdentifiers)
            {
                var request = BuildRequest(message, node, fault as Iso15765FaultIdentifier);
                // Requests are awaited one at a time, so each HandleAsync finishes before the next
                // request is built.
                observables.Add(await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token));
            }
        }


        // Merge passes on responses from all requests as they arrive; with one request it is just
        // that stream.
        return Observable.Merge(observables);
    }

    protected override void FixNodeIdInFaults(IReadOnlyList<IFault> faults, IReadOnlyList<IIso15765CanNode> nodes)
    {
        if (faults.IsNullOrEmpty() || nodes.IsNullOrEmpty()) { return; }
        // Maps each node's physical address to its name; keys are new PhysicalAddressNodeId
        // objects, so lookups depend on that type's equality, and two equal keys make ToDictionary
        // throw.
        var cache = nodes.Select(n => new { n, pa = new PhysicalAddressNodeId { PhysicalAddress = n.PhysicalAddress }})
            .Select(a => new { a, nn = a.n.NodeName })
            .Select(an => KeyValuePair.Create<IPhysicalAddressNodeId, INodeName>(an.a.pa, an.nn))
            .ToDictionary();
        // Picks ISO 15765 faults whose node id is a physical address found in the cache, together
        // with their ISO 15765 identifier if present.
        foreach (var item in faults.OfType<Iso15765Fault>().Where(f => f.NodeId is IPhysicalAddressNodeId).Select(f => new { f, pa = f.NodeId as IPhysicalAddressNodeId }).Select(a => new { a, id = a.f.Identifier as Iso15765FaultIdentifier }).Select(ia => new { f = ia.a.f, pa = ia.a.pa, id = ia.id }).Where(a => cache.ContainsKey(a.pa)).ToList())
        {
            // A node with a null name leaves the fault unchanged.
            if (cache[item.pa] is not null)
            {
                // The node name is stored as the node id through a cast, and the identifier gets
                // the same value so both agree.
                item.f.NodeId = (IIso15765NodeId)cache[item.pa];
                if (item.id is not null)
                {
                    item.id.NodeId = (IIso15765NodeId)cache[item.pa];
                }
            }
        }
    }

    protected override void ApplyFiltersToResult<TMessage>(TMessage message, List<IFault> results)
    {
        // Without identifiers the status filter was already sent in the request, but DTC-filtered
        // requests carry no status filter, so only those results are filtered here.
        if (message.FaultIdentifiers.Count > 0 && message.FaultsFilter != FaultStatusFilter.NoFilter)
        {
            if (!results.IsNullOrEmpty() && message.FaultsFilter != FaultStatusFilter.NoFilter)
            {
                // Keeps an ISO 15765 fault only if one of its states is included, e.g. filter
                // IncludeActive with an inactive fault drops it; other fault types are removed.
                var typedResult = results.OfType<Iso15765Fault>().Where(f => f.FaultStatus is Iso15765FaultStatus && ((f.FaultStatus.IsActive && message.FaultsFilter.HasFlag(FaultStatusFilter.IncludeActive)) || (f.FaultStatus.IsInactive && message.FaultsFilter.HasFlag(FaultStatusFilter.IncludeInactive)) || (f.FaultStatus.IsVerifiedOk && message.FaultsFilter.HasFlag(FaultStatusFilter.IncludeVerifiedOk)) || (f.FaultStatus.IsInactiveHealed && message.FaultsFilter.HasFlag(FaultStatusFilter.IncludeInactiveHealed)))).ToList();
                // The caller's list is changed in place, because the method returns nothing.
                results.Clear();
                results.AddRange(typedResult);
            }
        }
    }

    private static Tea2PlusFaultProperties GetFaultProperties(bool shouldReadExtendedData, bool shouldReadSnapshot)
    {
        // Status is always read; e.g. extended data without snapshot gives Status and
        // ExtendedData, and SnapshotRecordNumber keeps its default.
        var flags = FaultProperty.Status;

        if(shouldReadExtendedData)
        {
            flags |= FaultProperty.ExtendedData;
        }

        if(shouldReadSnapshot)
        {
            flags |= FaultProperty.SnapshotData;
        }

        // ExtendedDataRecordNumber is All even when extended data is not requested.
        var tea2props = new Tea2PlusFaultProperties
        {
            Flags = flags,
            ExtendedDataRecordNumber = ExtendedDataRecordNumber.All
        };

        if (shouldReadSnapshot)
        {
            tea2props.SnapshotRecordNumber = SnapshotRecordNumber.All;
        }

        return tea2props;
    }

    private IFaultFilter GetFilter(FaultStatusFilter faultsFilter, Iso15765FaultIdentifier faultIdentifier = null) => faultIdentifier != null ? GetDtcFilter(faultIdentifier): GetStatusFilter(faultsFilter);

    /// <summary>
    /// Uses the bus lister's conversion so node and bus requests map status filters the same way.
    /// </summary>
    private static StatusFilter GetStatusFilter(FaultStatusFilter faultsFilter) => Bus.ListFaults.Iso15765BusFaultListerActor.GetStatusFilter(faultsFilter);

    /// <summary>
    /// Copies each DTC field of the identifier into the wrapper's Dtc.
    /// </summary>
    private DtcFilter GetDtcFilter(Iso15765FaultIdentifier faultIdentifier)
        => new()
        {
            Dtc = new Dtc
            {
                HighByte = faultIdentifier.HighByte,
                ConsecutiveNumber = faultIdentifier.ConsecutiveNumber,
                FailureCategory = faultIdentifier.FailureCategory,
                FailureComponentIdentifier = faultIdentifier.FailureComponentIdentifier,
                FailureComponentIdentifierDisplayValue = faultIdentifier.FailureComponentIdentifierDisplayValue,
                FailureSubType = faultIdentifier.FailureSubType,
                FailureTypeByte = faultIdentifier.FailureTypeByte,
                MiddleByte = faultIdentifier.MiddleByte,
                SystemCategory = faultIdentifier.SystemCategory
            }
        };
}
