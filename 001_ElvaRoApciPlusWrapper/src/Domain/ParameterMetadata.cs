/*
 * Groups a parameter's policy, presentation and definition with a list of diagnostic object
 * groups.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class ParameterMetadata : IParameterMetadata
{
    public IParameterPolicy Policy { get; set; }

    public IParameterPresentation Presentation { get; set; }

    public IParameterDefinition Definition { get; set; }

    public IReadOnlyList<IDiagnosticObjectGroup> DiagnosticObjectGroups { get; set; }
}
