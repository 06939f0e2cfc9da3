namespace Torronix.ApciPlus.Architecture;

/// <summary>
/// Base of every request filter; FilterExpression clones the filters it holds.
/// </summary>
public interface IFilter : ICloneable
{
}
