namespace ElvaRo.Core.Interfaces.Commands;

/// <summary>
/// A request to the product connection service; each command type selects one operation.
/// </summary>
public interface ICommand
{
}
