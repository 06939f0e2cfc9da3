/*
 * Session pump command whose only input is a Duration given as a TimeSpan.
 */
namespace ElvaRo.Core.Interfaces.Commands;

public interface IExecuteSessionPumpCommand : ICommand
{
  TimeSpan Duration { get; }
}
