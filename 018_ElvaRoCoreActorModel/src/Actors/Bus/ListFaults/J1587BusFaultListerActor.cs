/*
 * Lists faults on a J1587 bus by sending one TEA2 vehicle fault request through the APCI+ service,
 * built from the message's node keys, connection and extended-data flag. It then narrows the
 * returned faults in place by status and identifier. The class supplies these steps as overrides
 * of its lister base class, and its constructor passes the services through to that base.
 */
using IFault = ElvaRo.Core.ValueObjects.FaultAggregate.IFault;
using IVehicle = ElvaRo.ApciPlusWrapper.Domain.IVehicle;
using Vehicle = ElvaRo.ApciPlusWrapper.Domain.Vehicle;
using Akka.Actor;

using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Commands.Fault;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListFaults
{
    internal class J1587BusFaultListerActor : BusFaultListerActorBase<IJ1587Node, IMid, IFaultResponse>
    {
        public J1587BusFaultListerActor(IApciPlusService apciPlusService,
            IMapperService mapperService,
            Core.Interfaces.ILogService logService)
            : base(apciPlusService, mapperService, logService)
        {
        }

        protected override async Task<IObservable<IFaultResponse>> CreateFaultRequestObservable<TMessage>(TMessage message, CancellationTokenSource cancellationTokenSource)
        {
            // Every J1587 fault request is built as a TEA2 vehicle fault request.
            return await CreateTea2VehicleFaultRequestObservable(message, cancellationTokenSource);
        }

        private async Task<IObservable<IFaultResponse>> CreateTea2VehicleFaultRequestObservable<TMessage>(TMessage message, CancellationTokenSource cancellationTokenSource)
            where TMessage : BusListFaultsMessageBase<IJ1587Node, IMid>
        {
            // The vehicle may be null when the message or its node map is null, and it is passed
            // to the request as is.
            var vehicle = GetVehicle(message);

            Tea2VehicleFaultRequest request = new()
            {
                Connection = message.Connection,
                DataSource = null!,
                Filter = null!,
                Properties = GetFaultProperties(message.ShouldReadExtendedData),
                Vehicle = vehicle
            };

            return await ApciPlusService.HandleAsync<ITea2VehicleFaultResponse>(request, cancellationTokenSource.Token);
        }

        private IVehicle? GetVehicle<TMessage>(TMessage message)
            where TMessage : BusListFaultsMessageBase<IJ1587Node, IMid>
        {
            // Only the node keys are mapped to TEA2 nodes; the actor references in the dictionary
            // values are not used.
            return message?.NodeActors is null ? null : new Vehicle
            {
                Name = "",
                Nodes = MapperService.Map<IReadOnlyList<ITea2Node>>(message.NodeActors.Keys.ToList())
            };
        }

        /// <summary>
        /// For example, with shouldReadExtendedData true the flags become RegularFaultCodes |
        /// ExtendedFaultCodes, and with false just RegularFaultCodes.
        /// </summary>
        private static Tea2FaultProperties GetFaultProperties(bool shouldReadExtendedData)
        {
            // Regular fault codes are always requested; extended ones are added only on demand.
            var tea2FaultProperty = Tea2FaultProperty.RegularFaultCodes;
            if (shouldReadExtendedData)
                tea2FaultProperty |= Tea2FaultProperty.ExtendedFaultCodes;
            return new Tea2FaultProperties { Flags = tea2FaultProperty };
        }

        /// <summary>
        /// Faults are left unchanged here, so they keep the node ids they arrived with.
        /// </summary>
        protected override void FixNodeIdInFaults(IReadOnlyList<IFault> faults, IReadOnlyDictionary<IJ1587Node, IActorRef> nodes)
        {
        }

        protected override void ApplyFiltersToResult<TMessage>(TMessage message, List<IFault> results)
        {
            if (results.IsNullOrEmpty()) return;
            // Faults that are not J1587Fault are dropped only if at least one filter below
            // applies.
            var typedResults = results.OfType<J1587Fault>().ToList();
            var shouldUseTypedResults = false;

            if (message.FaultsFilter is not FaultStatusFilter.NoFilter)
            {
                shouldUseTypedResults = true;

                // A fault is kept if it is active and the filter includes active faults, or if it
                // is inactive and the filter includes inactive faults.
                typedResults = results.OfType<J1587Fault>()
                    .Where(f => f is not null && f.FaultStatus.IsActive && message.FaultsFilter.HasFlag(FaultStatusFilter.IncludeActive) ||
                                f is not null && f.FaultStatus.IsInactive && message.FaultsFilter.HasFlag(FaultStatusFilter.IncludeInactive))
                    .ToList();
            }

            if (!message.FaultIdentifiers.OfType<J1587FaultIdentifier>().IsNullOrEmpty())
            {
                shouldUseTypedResults = true;

                // This filter works on the status-filtered list, so a fault must pass both filters
                // when both are set.
                typedResults = typedResults
                    .Where(f => f.Identifier is not null && message.FaultIdentifiers
                        .OfType<J1587FaultIdentifier>().Contains(f.Identifier))
                    .ToList();
            }

            // The caller's list is changed in place; if neither filter applied, it keeps all
            // faults, including non-J1587 ones.
            if (shouldUseTypedResults)
            {
                results.Clear();
                results.AddRange(typedResults!);
            }
        }
    }
}
