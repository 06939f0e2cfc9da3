/*
 * SOVD command whose only input is the well-known configuration URL, held as a string.
 */
namespace ElvaRo.Core.Interfaces.Commands;

public interface ISovdSetWellKnownFactoryCommand : ICommand
{
  string WellKnownConfigUrl { get; }
}
