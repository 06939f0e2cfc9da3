/*
 * Progress response carrying the results of a parameter update.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate;

public interface IParameterUpdateResponse : IProgressResponse
{
    IParameterUpdateResults ParameterUpdateResults { get; }
}
