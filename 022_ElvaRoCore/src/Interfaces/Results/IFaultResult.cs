/*
 * Result wrapping a single fault; several faults need several results.
 */
using ElvaRo.Core.ValueObjects.FaultAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface IFaultResult : IResult
{
  IFault Fault { get; }
}
