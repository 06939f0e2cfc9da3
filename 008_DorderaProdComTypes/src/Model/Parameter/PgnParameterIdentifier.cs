/*
 * Identifies a parameter by a Pgn and Spn pair, both kept as strings.
 */
using Dordera.ProdCom.Types.Infrastructure;

namespace Dordera.ProdCom.Types.Model.Parameter;

public class PgnParameterIdentifier : ValueObjectBase<PgnParameterIdentifier, IPgnParameterIdentifier, IParameterIdentifier>, IPgnParameterIdentifier
{
    /// <summary>
    /// Getter-only with an initializer, so it always reads Pgn.
    /// </summary>
    public ParameterType Type { get; } = ParameterType.Pgn;

    public PgnParameterIdentifier()
    {
    }

    public PgnParameterIdentifier(string pgn, string spn) : this()
    {
        Pgn = pgn;
        Spn = spn;
    }

    public string Pgn { get; set; } = default!;

    public string Spn { get; set; } = default!;

    /// <summary>
    /// Example: new PgnParameterIdentifier("a", "b").ToString() gives "Pgn a b".
    /// </summary>
    public override string ToString()
    {
        return $"{Type} {Pgn} {Spn}";
    }
}
