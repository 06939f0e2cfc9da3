/*
 * Result carrying exactly one parameter, typed as not nullable.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface IListParametersResult : IResult
{
  IParameter Parameter { get; }
}
