/*
 * Selects parameters by a read-only list of parameter policies.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class ParameterPolicyFilter : IParameterPolicyFilter
{
    public IReadOnlyList<IParameterPolicy> Policies { get; set; }
}
