/*
 * Write result naming the id of the parameter it concerns.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface IWriteParametersResult : IResult
{
  IParameterId ParameterId { get; }
}
