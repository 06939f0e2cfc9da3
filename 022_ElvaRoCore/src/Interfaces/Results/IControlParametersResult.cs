/*
 * Result of a control request: the input/output parameter id and its current value.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface IControlParametersResult : IResult
{
  IParameterId InputOutputId { get; }
  IValue CurrentValue { get; }
}
