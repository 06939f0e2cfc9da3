/*
 * Parameter identifier of the Doid kind, whose string form is just its Code.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public class Doid : ValueObjectBase<Doid, IDoid, IParameterId>, IDoid
{
    public string Code { get; set; } = default!;

    public override string ToString() => Code;
}
