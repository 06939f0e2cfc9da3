/*
 * ISO 15765 write-node result that adds the programming result to the base contract.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface IIso15765WriteNodeResult : IWriteNodeResult, IResult
{
  IProgrammingResult ProgrammingResult { get; }
}
