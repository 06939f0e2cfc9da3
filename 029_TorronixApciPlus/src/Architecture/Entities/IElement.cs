namespace Torronix.ApciPlus.Architecture.Entities;

/// <summary>
/// Common base of the vehicle, its nodes and their faults.
/// </summary>
public interface IElement
{
}
