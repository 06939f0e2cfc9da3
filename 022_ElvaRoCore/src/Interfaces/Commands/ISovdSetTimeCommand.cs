namespace ElvaRo.Core.Interfaces.Commands;

/// <summary>
/// Carries no data; it sets the time of the SOVD server.
/// </summary>
public interface ISovdSetTimeCommand : ICommand
{
}
