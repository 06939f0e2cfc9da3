/*
 * Pgn parameter identifier that holds a number and an optional Spn.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public class Pgn : ValueObjectBase<Pgn, IPgn, IParameterId>, IPgn
{
    public uint Number { get; set; } = default!;

    public uint? Spn { get; set; } = default!;

    /// <summary>
    /// A null Spn prints as nothing, so Number 5 with no Spn gives "5.".
    /// </summary>
    public override string ToString() => $"{Number}.{Spn}";
}
