/*
 * Control command: a list of control parameter inputs paired with a required partner id string.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public interface IControlParametersCommand : ICommand
{
  IReadOnlyList<IControlParameterInput> ParameterInputs { get; }
  string PartnerId { get; }
}
