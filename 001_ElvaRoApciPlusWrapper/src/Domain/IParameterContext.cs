/*
 * The context of a parameter request: relations, related parameters and requested parameters in
 * separate lists, plus the scope.
 */
using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IParameterContext
    {
        IReadOnlyList<IRelation> Relations { get; }

        IReadOnlyList<IParameter> RelatedParameters { get; }

        IReadOnlyList<IParameter> RequestedParameters { get; }

        ParameterContextScope Scope { get; }
    }
}
