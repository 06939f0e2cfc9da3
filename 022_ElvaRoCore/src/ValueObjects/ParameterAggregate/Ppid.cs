/*
 * Ppid parameter identifier that wraps a ushort number, and ToString prints just that number.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public class Ppid : ValueObjectBase<Ppid, IPpid, IParameterId>, IPpid
{
    public ushort Number { get; set; } = default!;

    public override string ToString() => $"{Number}";
}
