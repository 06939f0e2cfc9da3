/*
 * Identifies a parameter by an integer Ppid number.
 */
using Dordera.ProdCom.Types.Infrastructure;

namespace Dordera.ProdCom.Types.Model.Parameter;

public class PpidParameterIdentifier : ValueObjectBase<PpidParameterIdentifier, IPpidParameterIdentifier, IParameterIdentifier>, IPpidParameterIdentifier
{
    /// <summary>
    /// Getter-only with an initializer, so every instance reports Ppid.
    /// </summary>
    public ParameterType Type { get; } = ParameterType.Ppid;
    public PpidParameterIdentifier()
    {
    }

    public PpidParameterIdentifier(int number) : this()
    {
        Number = number;
    }
    public int Number { get; set; }

    /// <summary>
    /// Allows PpidParameterIdentifier id = 7; the int goes through the one-argument constructor.
    /// </summary>
    public static implicit operator PpidParameterIdentifier(int number)
    {
        return new PpidParameterIdentifier(number);
    }

    /// <summary>
    /// Example: with Number 7 this returns "Ppid 7".
    /// </summary>
    public override string ToString()
    {
        return $"{Type} {Number}";
    }
}
