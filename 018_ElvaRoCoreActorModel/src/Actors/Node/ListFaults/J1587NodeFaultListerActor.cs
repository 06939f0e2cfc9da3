/*
 * Lists the faults of one J1587 node by wrapping it in a one-node vehicle and sending a Tea2
 * vehicle fault request through the APCI Plus service. It then narrows the returned faults in
 * place by status and by identifier. It does this by overriding hooks of NodeFaultListerActorBase,
 * which receives the response observable and the result list.
 */
using IFault = ElvaRo.Core.ValueObjects.FaultAggregate.IFault;
using IVehicle = ElvaRo.ApciPlusWrapper.Domain.IVehicle;
using Vehicle = ElvaRo.ApciPlusWrapper.Domain.Vehicle;
using ElvaRo.ApciPlusWrapper.Commands.Fault;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Node.ListFaults;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Node.ListFaults;

/// <summary>
/// J1587NodeFaultListerActor reads the faults of a Tea2 %Node
/// </summary>
class J1587NodeFaultListerActor(
    IApciPlusService apciPlusService,
    IMapperService mapperService,
    ILogService logService)
    : NodeFaultListerActorBase<IJ1587Node, IMid, IFaultResponse>(apciPlusService, mapperService, logService)
{
    /// <inheritdoc />
    protected override async Task<IObservable<IFaultResponse>> CreateFaultRequestObservable<TMessage>(TMessage message, CancellationTokenSource cancellationTokenSource)
    {
        return await CreateTea2VehicleFaultRequestObservable(message, cancellationTokenSource);
    }

    /// <summary>
    /// The constraint narrows the message to one that carries an IJ1587Node, so message.Node can be
    /// mapped to a Tea2 node when the vehicle is built.
    /// </summary>
    private async Task<IObservable<IFaultResponse>> CreateTea2VehicleFaultRequestObservable<TMessage>(TMessage message, CancellationTokenSource cancellationTokenSource) where TMessage : NodeListFaultsMessage<IJ1587Node>
    {
        // The vehicle holds only the requested node, so the request covers that single node.
        var vehicle = GetVehicle(message);
        var request = new Tea2VehicleFaultRequest
        {
            Connection = message.Connection,
            DataSource = null!,
            Filter = null!,
            Properties = (ITea2FaultProperties)GetFaultProperties(message.ShouldReadExtendedData),
            Vehicle = vehicle
        };

        // The call is awaited with the token of the given source, so cancelling that source
        // reaches the APCI Plus request.
        return await ApciPlusService.HandleAsync<ITea2VehicleFaultResponse>(request, cancellationTokenSource.Token);
    }
    
    private IVehicle GetVehicle<TMessage>(TMessage message) where TMessage : NodeListFaultsMessage<IJ1587Node>
    {
        return new Vehicle
        {
            Name = "", 
            Nodes = new[] { MapperService.Map<ITea2Node>(message.Node) }
        };
    }
    
    /// <summary>
    /// For example, passing true gives Flags = RegularFaultCodes | ExtendedFaultCodes, and passing
    /// false gives RegularFaultCodes alone.
    /// </summary>
    private static Tea2FaultProperties GetFaultProperties(bool shouldReadExtendedData)
    {
        // Regular fault codes are always read; extended ones are only added on request.
        var faultProperty = Tea2FaultProperty.RegularFaultCodes;
        if (shouldReadExtendedData)
        {
            faultProperty |= Tea2FaultProperty.ExtendedFaultCodes;
        }

        return new Tea2FaultProperties
        {
            Flags = faultProperty
        };
    }

    /// <inheritdoc />
    protected override void FixNodeIdInFaults(IReadOnlyList<IFault> faults, IReadOnlyList<IJ1587Node> nodes)
    {
    }

    /// <inheritdoc />
    protected override void ApplyFiltersToResult<TMessage>(TMessage message, List<IFault> results)
    {
        // A null or empty list is left as it is, and no filter is evaluated.
        if (results.IsNullOrEmpty())
        {
            return;
        }

        var filteredResults = results.OfType<J1587Fault>().ToList();
        // Tracks whether any filter ran. When none ran, results keep every fault, including ones
        // that are not J1587Fault.
        var shouldApplyFilter = false;
        
        if (message.FaultsFilter != FaultStatusFilter.NoFilter)
        {
            shouldApplyFilter = true;
            // Starts again from the full results, so a fault is kept when its status matches a
            // requested flag; with both IncludeActive and IncludeInactive set, active and inactive faults both
            // pass.
            filteredResults = results.OfType<J1587Fault>().Where(f => 
                    f.FaultStatus is J1587FaultStatus && // Only these faults have status
                    ((f.FaultStatus.IsActive && message.FaultsFilter.HasFlag(FaultStatusFilter.IncludeActive)) ||
                    (f.FaultStatus.IsInactive && message.FaultsFilter.HasFlag(FaultStatusFilter.IncludeInactive))))
                .ToList();
        }
        
        // This runs on the output of the status filter, so a fault must pass both. For example,
        // with IncludeActive and identifiers {A}, an inactive fault A and an active fault B are
        // both dropped.
        if (!message.FaultIdentifiers.IsNullOrEmpty())
        {
            shouldApplyFilter = true;
            // Faults with a null Identifier are always excluded once identifiers are given.
            filteredResults = filteredResults.OfType<J1587Fault>().Where(f => f.Identifier != null && message.FaultIdentifiers.Contains(f.Identifier)).ToList();
        }

        // If the filters must be applied, reset the results with the filtered ones!
        if (!shouldApplyFilter)
        {
            return;
        }
        
        // The caller's list is changed in place, so whoever holds that list sees only the filtered
        // faults.
        results.Clear();
        results.AddRange(filteredResults);
    }
}
