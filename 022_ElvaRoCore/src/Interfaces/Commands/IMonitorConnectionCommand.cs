namespace ElvaRo.Core.Interfaces.Commands;

/// <summary>
/// Carries no data; it monitors the connection.
/// </summary>
public interface IMonitorConnectionCommand : ICommand
{
}
