/*
 * Lists the faults on an ISO 15765 CAN bus by turning a bus list-faults message into one or more
 * Tea2Plus vehicle fault requests for the APCI plus service. When the message carries no ISO 15765
 * fault identifiers, a single request with a status filter covers every node. Otherwise one
 * request with a DTC filter is sent per identifier, and the response streams are merged. The
 * overridden result hooks then replace physical-address node ids in the returned faults with the
 * message's node keys, and drop faults whose status the message's filter excludes.
 */
using IFault = ElvaRo.Core.ValueObjects.FaultAggregate.IFault;
using IVehicle = ElvaRo.ApciPlusWrapper.Domain.IVehicle;
using Vehicle = ElvaRo.ApciPlusWrapper.Domain.Vehicle;
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Commands.Fault;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using System.Reactive.Linq;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using Dtc = ElvaRo.ApciPlusWrapper.Domain.Dtc;
using INodeName = ElvaRo.Core.ValueObjects.NodeAggregate.INodeName;
using SnapshotRecordNumber = ElvaRo.ApciPlusWrapper.Domain.SnapshotRecordNumber;
using Status = ElvaRo.ApciPlusWrapper.Domain.Status;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListFaults;

internal partial class Iso15765BusFaultListerActor : BusFaultListerActorBase<IIso15765CanNode, IIso15765NodeId, IFaultResponse>
{
    /// <summary>
    /// Used only when snapshots are requested, to give each request a data source.
    /// </summary>
    private readonly IDataSourceFactory dataSourceFactory;

    public Iso15765BusFaultListerActor(IDataSourceFactory dataSourceFactory, IApciPlusService apciPlusService, IMapperService mapperService, ILogService logService)
        : base(apciPlusService, mapperService, logService)
    {
        this.dataSourceFactory = dataSourceFactory;
    }

    protected override async Task<IObservable<IFaultResponse>> CreateFaultRequestObservable<TMessage>(TMessage message, CancellationTokenSource cancellationTokenSource)
    {
        return await CreateTea2PlusVehicleFaultRequestObservable(message, cancellationTokenSource);
    }

    private async Task<IObservable<IFaultResponse>> CreateTea2PlusVehicleFaultRequestObservable<TMessage>(TMessage message, CancellationTokenSource cancellationTokenSource)
        where TMessage : BusListFaultsMessageBase<IIso15765CanNode, IIso15765NodeId>
    {
        // The node keys of the message are mapped into the physical node list of a single unnamed
        // vehicle, which every request shares.
        var physicalNodes = MapperService.Map<List<Tea2PlusNode>>(message.NodeActors.Keys.ToList());

        var vehicle = new Vehicle
        {
            Name = "",
            Nodes = physicalNodes,
        };

        // With no ISO 15765 identifiers, BuildRequest gets no fault, so the one request is
        // filtered by status only.
        if (message.FaultIdentifiers.OfType<Iso15765FaultIdentifier>().ToList().Count == 0)
        {
            var request = BuildRequest(message, vehicle);

            return await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token);
        }

        // Each HandleAsync is awaited before the next request is built, so requests are created in
        // identifier order.
        List<IObservable<IFaultResponse>> observables = new();

        foreach (var fault in message.FaultIdentifiers.OfType<Iso15765FaultIdentifier>())
        {
            // The loop walks only the ISO 15765 identifiers, so each request carries a code filter.
            var request = BuildRequest(message, vehicle, fault);

            observables.Add(await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token));
        }

        // The merged stream emits responses from every per-identifier stream as they arrive, not
        // grouped by request.
        return Observable.Merge(observables);
    }

    /// <summary>
    /// A null fault yields a status filter and a given fault yields a DTC filter; DataSource stays
    /// null unless snapshots are read.
    /// </summary>
    private Tea2PlusVehicleFaultRequest BuildRequest<TMessage>(TMessage message, IVehicle vehicle, Iso15765FaultIdentifier fault = null)
        where TMessage : BusListFaultsMessageBase<IIso15765CanNode, IIso15765NodeId>
    {
        var request = new Tea2PlusVehicleFaultRequest
        {
            Connection = message.Connection,
            Properties = GetFaultProperties(message.ShouldReadExtendedData, message.ShouldReadSnapshot),
            Filter = GetFilter(message.FaultsFilter, fault),
            Vehicle = vehicle,
            DataSource = null!,
        };

        // The data source is built from the message's connection and product information, and only
        // for snapshot reads.
        if (message.ShouldReadSnapshot)
        {
            IDataSource dataSource = dataSourceFactory.CreateDataSource(message.ConnectionInformation, message.ProductInformation);
            request.DataSource = dataSource;
        }

        return request;
    }

    /// <summary>
    /// Replaces each ISO 15765 fault's physical-address node id with the name of the matching node
    /// key, so results point at the bus nodes of the message.
    /// </summary>
    protected override void FixNodeIdInFaults(IReadOnlyList<IFault> faults, IReadOnlyDictionary<IIso15765CanNode, IActorRef> nodes)
    {
        // With no faults or no nodes there is nothing to match, so the faults stay as they are.
        if (faults.IsNullOrEmpty() || nodes.IsNullOrEmpty())
        {
            return;
        }

        // Maps a new physical-address id, built from each non-null node key, to that node's name;
        // a fault matches only if its id compares equal to this key, and ToDictionary throws if
        // two nodes share an address.
        var cache = nodes
            .Where(n => n.Key is not null)
            .Select(n => new
            {
                n,
                pa = new PhysicalAddressNodeId
                {
                    PhysicalAddress = n.Key.PhysicalAddress,
                }
            })
            .Select(n => new
            {
                n,
                nn = n.n.Key.NodeName
            })
            .Select(
                n => KeyValuePair.Create<IPhysicalAddressNodeId, INodeName>(
                    n.n.pa,
                    n.nn)).ToDictionary();

        // Keeps only ISO 15765 faults whose node id is a physical address found in the map with a
        // non-null name; the identifier is null when it is not an ISO 15765 identifier.
        var iso15765Faults = faults
            .OfType<Iso15765Fault>()
            .Where(f => f.NodeId is IPhysicalAddressNodeId)
            .Select(f => new { f, pa = (IPhysicalAddressNodeId)f.NodeId })
            .Where(f => cache.ContainsKey(f.pa))
            .Select(f => new { f.f, f.pa, id = f.f.Identifier as Iso15765FaultIdentifier })
            .Select(f => new { Fault = f.f, PhysicalAddressNodeId = f.pa, Identifier = f.id })
            .ToList()
            .ToEmptyIfNull()
            .Where(fault => cache[fault.PhysicalAddressNodeId] is not null);

        foreach (var fault in iso15765Faults)
        {
            // The node name is cast to the ISO 15765 node id type, and the same value is written
            // to the identifier when one exists.
            fault.Fault.NodeId = (IIso15765NodeId)cache[fault.PhysicalAddressNodeId];

            if (fault.Identifier is null)
            {
                continue;
            }

            fault.Identifier.NodeId = (IIso15765NodeId)cache[fault.PhysicalAddressNodeId];
        }
    }

    /// <summary>
    /// Without identifiers the request itself carried the status filter, so results pass through
    /// unchanged; with identifiers the requests filtered only by DTC, so status filtering happens
    /// here.
    /// </summary>
    protected override void ApplyFiltersToResult<TMessage>(TMessage message, List<IFault> results)
    {
        if (message.FaultIdentifiers.Count <= 0 || message.FaultsFilter == FaultStatusFilter.NoFilter)
        {
            return;
        }

        if (results.IsNullOrEmpty() || message.FaultsFilter == FaultStatusFilter.NoFilter)
        {
            return;
        }

        var iso15765Faults = results
            .OfType<Iso15765Fault>()
            .Where(
                f =>
            {
                // Faults whose status is not an ISO 15765 status are dropped, as are results that
                // are not ISO 15765 faults. For example, with only IncludeActive set, an inactive
                // fault is removed.
                if (f.FaultStatus is Iso15765FaultStatus faultStatus)
                {
                    return faultStatus.IsActive && message.FaultsFilter.HasFlag(FaultStatusFilter.IncludeActive)
                           || faultStatus.IsInactive && message.FaultsFilter.HasFlag(FaultStatusFilter.IncludeInactive)
                           || f.FaultStatus.IsVerifiedOk && message.FaultsFilter.HasFlag(FaultStatusFilter.IncludeVerifiedOk)
                           || f.FaultStatus.IsInactiveHealed && message.FaultsFilter.HasFlag(FaultStatusFilter.IncludeInactiveHealed);
                }

                return false;
            })
            .ToList();

        // The caller's list is changed in place rather than replaced.
        results.Clear();
        results.AddRange(iso15765Faults);
    }

    private static Tea2PlusFaultProperties GetFaultProperties(bool shouldReadExtendedData, bool shouldReadSnapshot)
    {
        // Fault status is always read. For example, with both flags true the result is
        // Status | ExtendedData | SnapshotData.
        var properties = FaultProperty.Status;

        if (shouldReadExtendedData)
        {
            properties |= FaultProperty.ExtendedData;
        }

        if (shouldReadSnapshot)
        {
            properties |= FaultProperty.SnapshotData;
        }

        // All extended data records are requested even when extended data is not among the flags.
        var faultProperties = new Tea2PlusFaultProperties
        {
            Flags = properties,
            ExtendedDataRecordNumber = ExtendedDataRecordNumber.All
        };

        if (shouldReadSnapshot)
        {
            faultProperties.SnapshotRecordNumber = SnapshotRecordNumber.All;
        }
        return faultProperties;
    }

    /// <summary>
    /// A given identifier takes precedence, and the status filter is then ignored for that request.
    /// </summary>
    private IFaultFilter GetFilter(FaultStatusFilter faultsFilter, Iso15765FaultIdentifier? faultIdentifier = null)
    {
        if (faultIdentifier != null!)
        {
            return GetDtcFilter(faultIdentifier);
        }

        return GetStatusFilter(faultsFilter);
    }

    /// <summary>
    /// NoFilter asks for every status; otherwise each Include flag adds its status, and inactive
    /// faults that have healed are skipped unless IncludeInactiveHealed is set.
    /// </summary>
    internal static StatusFilter GetStatusFilter(FaultStatusFilter faultsFilter)
    {
        if (faultsFilter.HasFlag(FaultStatusFilter.NoFilter))
        {
            return new StatusFilter { Statuses = [Status.Active, Status.Inactive, Status.VerifiedOk] };
        }

        List<Status> statuses = [];

        if (faultsFilter.HasFlag(FaultStatusFilter.IncludeActive))
        {
            statuses.Add(Status.Active);
        }

        // IncludeInactiveHealed alone still asks for Inactive. For example, that flag by itself
        // gives Statuses [Inactive] with SkipInactiveHealed false.
        if (faultsFilter.HasFlag(FaultStatusFilter.IncludeInactive) || faultsFilter.HasFlag(FaultStatusFilter.IncludeInactiveHealed))
        {
            statuses.Add(Status.Inactive);
        }

        if (faultsFilter.HasFlag(FaultStatusFilter.IncludeVerifiedOk))
        {
            statuses.Add(Status.VerifiedOk);
        }

        return new StatusFilter
        {
            Statuses = statuses,
            SkipInactiveHealed = !faultsFilter.HasFlag(FaultStatusFilter.IncludeInactiveHealed),
        };
    }

    /// <summary>
    /// Every DTC field is copied from the identifier, so the device matches that exact code.
    /// </summary>
    private DtcFilter GetDtcFilter(Iso15765FaultIdentifier faultIdentifier)
    {
        return new DtcFilter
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
                SystemCategory = faultIdentifier.SystemCategory,
            }
        };
    }
}
