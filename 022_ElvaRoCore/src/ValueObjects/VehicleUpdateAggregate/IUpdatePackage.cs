/*
 * Describes an update package by id, name, origins and free-text conditions; Duration and Size are
 * nullable, so either may be absent.
 */
namespace ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;

using System.Collections.Generic;

public interface IUpdatePackage
{
    string UpdatePackageId { get; }
    string UpdateName { get; }
    IReadOnlyList<string> Origins { get; }
    string Notes { get; }
    string UserActivity { get; }
    string Preconditions { get; }
    string ExecutionConditions { get; }
    ulong? Duration { get; }
    long? Size { get; }
}
