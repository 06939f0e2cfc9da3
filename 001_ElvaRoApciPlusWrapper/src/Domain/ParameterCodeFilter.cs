/*
 * Selects parameters by a read-only list of parameter code strings.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class ParameterCodeFilter : IParameterCodeFilter
{
    public IReadOnlyList<string> ParameterCodes { get; set; }
}
