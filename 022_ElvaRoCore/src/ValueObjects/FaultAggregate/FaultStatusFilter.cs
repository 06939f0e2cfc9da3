/*
 * Combinable inclusion flags for fault states; NoFilter is its own separate bit, 16.
 */
namespace ElvaRo.Core.ValueObjects.FaultAggregate;

[Flags]
public enum FaultStatusFilter
{
    IncludeActive = 1,
    IncludeInactive = 2,
    IncludeInactiveHealed = 4,
    IncludeVerifiedOk = 8,
    NoFilter = 16,
}
