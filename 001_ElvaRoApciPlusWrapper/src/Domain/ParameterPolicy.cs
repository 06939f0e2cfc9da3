/*
 * Holds a parameter's policy as a set of policy flags.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class ParameterPolicy : IParameterPolicy
{
    public PolicyFlags Flags { get; set; }
}
