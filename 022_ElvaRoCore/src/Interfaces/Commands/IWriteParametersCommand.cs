/*
 * Write-parameters command: a list of parameter write inputs plus a required partner id.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.Interfaces.Commands;

public interface IWriteParametersCommand : ICommand
{
  IReadOnlyList<IWriteParameterInput> ParameterInputs { get; }
  string PartnerId { get; }
}
