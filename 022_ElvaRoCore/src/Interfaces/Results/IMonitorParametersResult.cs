/*
 * Monitoring result carrying one parameter per emission.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface IMonitorParametersResult : IResult
{
  IParameter Parameter { get; }
}
