/*
 * List-parameters command: the parameter inputs, an optional partner id and a DisableDtcControl
 * flag.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public interface IListParametersCommand : ICommand
{
  IReadOnlyList<IListParameterInput> ParameterInputs { get; }
  string? PartnerId { get; }
  bool DisableDtcControl { get; }
}
