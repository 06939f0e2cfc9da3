/*
 * Selects parameters by a read-only list of presentations.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class ParameterPresentationFilter : IParameterPresentationFilter
{
    public IReadOnlyList<IParameterPresentation> Presentations { get; set; }
}
