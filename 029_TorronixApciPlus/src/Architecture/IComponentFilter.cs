namespace Torronix.ApciPlus.Architecture;

/// <summary>
/// Filter on the components of a node.
/// </summary>
public interface IComponentFilter : IFilter
{
}
