namespace ElvaRo.Core.Interfaces.Commands;

/// <summary>
/// Carries no data; it disconnects from the product.
/// </summary>
public interface IDisconnectCommand : ICommand
{
}
