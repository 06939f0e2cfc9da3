namespace Torronix.ApciPlus.Architecture.Commands.NodeRequest;

/// <summary>
/// Filter of a node request.
/// </summary>
public interface INodeRequestFilter : IFilter
{
}
