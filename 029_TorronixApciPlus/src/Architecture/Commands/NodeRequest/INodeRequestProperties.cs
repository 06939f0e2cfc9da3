namespace Torronix.ApciPlus.Architecture.Commands.NodeRequest;

/// <summary>
/// Properties of a node request; each architecture has its own flags.
/// </summary>
public interface INodeRequestProperties
{
}
