/*
 * Connection mode that carries only a tester address byte; its mode type comes from its
 * interface's default.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

public class StandaloneNonTorronixGroupConnectionMode : ValueObjectBase<StandaloneNonTorronixGroupConnectionMode, IStandaloneNonTorronixGroupConnectionMode, IConnectionMode>, IStandaloneNonTorronixGroupConnectionMode
{
    public byte TesterAddress { get; set; }
}
