/*
 * Result reporting a single ConnectionStatus value per emission.
 */
using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface IMonitorConnectionResult : IResult
{
  ConnectionStatus ConnectionStatus { get; }
}
