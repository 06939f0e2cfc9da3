/*
 * J1587 write-node result listing the write inputs reported as UnpatchedParameters.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface IJ1587WriteNodeResult : IWriteNodeResult, IResult
{
  IReadOnlyList<IWriteParameterInput> UnpatchedParameters { get; }
}
