/*
 * Vehicle-level fault listing command whose single input is the vehicle.
 */
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public interface IListVehicleFaultsCommand : ICommand
{
  IVehicle Vehicle { get; }
}
