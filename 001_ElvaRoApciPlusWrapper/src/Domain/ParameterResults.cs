/*
 * Result of a parameter request: the parameters, their context and a list of parameter exceptions.
 */
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain;

public class ParameterResults : IParameterResults
{
    public IReadOnlyList<IParameter> Parameters { get; set; }

    public IParameterContext ParameterContext { get; set; }

    public IReadOnlyList<ParameterException> Errors { get; set; }
}
