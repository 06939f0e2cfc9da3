/*
 * Selects parameters by a read-only list of access mode types.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class ParameterAccessModeFilter : IParameterAccessModeFilter
{
    public IReadOnlyList<AccessModeType> ParameterAccessModes { get; set; }
}
