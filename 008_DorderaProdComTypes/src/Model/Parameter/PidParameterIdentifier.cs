/*
 * Identifies a parameter by an integer Pid number.
 */
using Dordera.ProdCom.Types.Infrastructure;

namespace Dordera.ProdCom.Types.Model.Parameter;

public class PidParameterIdentifier : ValueObjectBase<PidParameterIdentifier, IPidParameterIdentifier, IParameterIdentifier>, IPidParameterIdentifier
{
    public ParameterType Type { get; } = ParameterType.Pid;

    public PidParameterIdentifier()
    {
    }

    public PidParameterIdentifier(int number) : this()
    {
        Number = number;
    }

    public int Number { get; set; }

    /// <summary>
    /// Allows PidParameterIdentifier id = 42; the int goes through the one-argument constructor.
    /// </summary>
    public static implicit operator PidParameterIdentifier(int number)
    {
        return new PidParameterIdentifier(number);
    }

    /// <summary>
    /// Example: with Number 42 this returns "Pid 42".
    /// </summary>
    public override string ToString()
    {
        return $"{Type} {Number}";
    }
}
