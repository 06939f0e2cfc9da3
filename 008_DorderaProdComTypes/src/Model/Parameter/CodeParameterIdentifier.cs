/*
 * Identifies a parameter by a code string.
 */
using Dordera.ProdCom.Types.Infrastructure;

namespace Dordera.ProdCom.Types.Model.Parameter;

public class CodeParameterIdentifier : ValueObjectBase<CodeParameterIdentifier, ICodeParameterIdentifier, IParameterIdentifier>, ICodeParameterIdentifier
{
    public CodeParameterIdentifier()
    {
    }

    public CodeParameterIdentifier(string code) : this()
    {
        Code = code;
    }

    public string Code { get; set; } = default!;
    public ParameterType Type { get; }

    /// <summary>
    /// Lets a plain string stand in for an identifier: CodeParameterIdentifier id = "abc"; calls
    /// the one-argument constructor, so Code becomes abc.
    /// </summary>
    public static implicit operator CodeParameterIdentifier(string code)
    {
        return new CodeParameterIdentifier(code);
    }

    /// <summary>
    /// Joins Type and Code with a space, with Type first.
    /// </summary>
    public override string ToString()
    {
        return $"{Type} {Code}";
    }
}
