/*
 * Reports one update package, set only within this assembly, with public progress and error.
 */
using ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results;

internal class VehicleUpdateListResult : IVehicleUpdateListResult
{
    public uint Progress { get; set; }

    public ExceptionBase Error { get; set; }

    public IUpdatePackage UpdatePackage { get; internal set; }
}
