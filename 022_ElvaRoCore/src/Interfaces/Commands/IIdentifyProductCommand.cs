namespace ElvaRo.Core.Interfaces.Commands;

/// <summary>
/// Carries no data; it identifies the product.
/// </summary>
public interface IIdentifyProductCommand : ICommand
{
}
