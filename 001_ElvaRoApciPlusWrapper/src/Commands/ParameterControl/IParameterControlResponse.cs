/*
 * Progress response carrying the results of a parameter control request.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterControl;

public interface IParameterControlResponse : IProgressResponse
{
    IParameterControlResults ParameterControlResults { get; }
}
