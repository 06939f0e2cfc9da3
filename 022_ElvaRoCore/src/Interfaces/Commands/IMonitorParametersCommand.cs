/*
 * Monitoring command with parameter inputs, optional partner id, its own cancellation token and a
 * monitoring interval; unlike its sibling commands it does not derive from ICommand.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public interface IMonitorParametersCommand
{
  IReadOnlyList<IMonitorParameterInput> ParameterInputs { get; }
  string? PartnerId { get; }
  CancellationToken CancellationToken { get; }

  TimeSpan MonitoringInterval { get; }
}
