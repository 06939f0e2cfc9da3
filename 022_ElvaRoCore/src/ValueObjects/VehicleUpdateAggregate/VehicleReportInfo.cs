/*
 * Names the resource of a vehicle report, which stays null until it is assigned.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;

public class VehicleReportInfo : ValueObjectBase<VehicleReportInfo, IVehicleReportInfo>, IVehicleReportInfo
{
    public string ResourceName { get; set; } = default!;
}
