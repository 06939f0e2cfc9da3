/*
 * Update execution result; the status object may be null.
 */
using ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface IVehicleUpdateExecuteResult : IResult
{
  IVehicleUpdateStatus? VehicleUpdateStatus { get; }
}
