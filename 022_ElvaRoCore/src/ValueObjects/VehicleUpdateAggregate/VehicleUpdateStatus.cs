/*
 * Snapshot of a vehicle update: its phase, execution status, progress count, optional current
 * step, state and optional error message, all of them settable.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;

public class VehicleUpdateStatus : ValueObjectBase<VehicleUpdateStatus, IVehicleUpdateStatus>, IVehicleUpdateStatus
{
    public VehicleUpdatePhase Phase { get; set; }

    public VehicleUpdateExecutionStatus Status { get; set; }

    public uint Progress { get; set; }

    public string? Step { get; set; }

    public VehicleUpdateState State { get; set; }

    public string? ErrorMessage { get; set; }
}
