/*
 * Adds no members; its mode type comes from the IStandaloneTorronixGroupConnectionMode default.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

public class StandaloneTorronixGroupConnectionMode : ValueObjectBase<StandaloneTorronixGroupConnectionMode, IStandaloneTorronixGroupConnectionMode, IConnectionMode>, IStandaloneTorronixGroupConnectionMode
{
}
