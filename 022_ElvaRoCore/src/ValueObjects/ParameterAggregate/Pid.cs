/*
 * Pid parameter identifier that wraps a ushort number and prints as that number.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public class Pid : ValueObjectBase<Pid, IPid, IParameterId>, IPid
{
    public ushort Number { get; set; } = default!;

    public override string ToString() => $"{Number}";
}
