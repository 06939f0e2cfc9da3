/*
 * SOVD command listing the ECUs for the forced CSR as plain strings.
 */
namespace ElvaRo.Core.Interfaces.Commands;

public interface ISovdForceCsrCommand : ICommand
{
  IReadOnlyList<string> Ecus { get; }
}
