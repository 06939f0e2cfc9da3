/*
 * Wraps the vehicle whose faults are to be listed. The vehicle is stored as given, without a null
 * check.
 */
using ElvaRo.Core.ValueObjects.FaultAggregate;

namespace ElvaRo.Core.Interfaces.Commands
{
    public class ListVehicleFaultsCommand : IListVehicleFaultsCommand
    {
        public ListVehicleFaultsCommand(IVehicle vehicle)
        {
            Vehicle = vehicle;
        }

        public IVehicle Vehicle { get; }
    }
}
