/*
 * Groups the requested parameters with the related parameters, their relations and the scope of
 * the context.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class ParameterContext : IParameterContext
{
    public IReadOnlyList<IRelation> Relations { get; set; }

    public IReadOnlyList<IParameter> RelatedParameters { get; set; }

    public IReadOnlyList<IParameter> RequestedParameters { get; set; }

    public ParameterContextScope Scope { get; set; }
}
