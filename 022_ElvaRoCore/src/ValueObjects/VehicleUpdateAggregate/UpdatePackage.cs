/*
 * Describes one update package by its identifier, name and origins, plus optional notes, user
 * activity, preconditions, execution conditions, duration and size. The required strings and the
 * origins list stay null until they are assigned.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;

public class UpdatePackage : ValueObjectBase<UpdatePackage, IUpdatePackage>, IUpdatePackage
{
    public string UpdatePackageId { get; set; } = default!;

    public string UpdateName { get; set; } = default!;

    public IReadOnlyList<string> Origins { get; set; } = default!;

    public string? Notes { get; set; }

    public string? UserActivity { get; set; }

    public string? Preconditions { get; set; }

    public string? ExecutionConditions { get; set; }

    public ulong? Duration { get; set; }

    public long? Size { get; set; }
}
