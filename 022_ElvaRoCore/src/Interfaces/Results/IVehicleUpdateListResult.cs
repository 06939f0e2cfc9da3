/*
 * Update listing result with at most one package, which may be null.
 */
using ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface IVehicleUpdateListResult : IResult
{
  IUpdatePackage? UpdatePackage { get; }
}
