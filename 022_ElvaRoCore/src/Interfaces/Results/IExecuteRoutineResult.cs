/*
 * Routine result with an optional value and an optional response byte; either may be null.
 */
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface IExecuteRoutineResult : IResult
{
  IValue? Value { get; }

  byte? ResponseCode { get; }
}
