/*
 * Vehicle report result; the report info may be null.
 */
using ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface IVehicleReportResult : IResult
{
  IVehicleReportInfo? VehicleReportInfo { get; }
}
