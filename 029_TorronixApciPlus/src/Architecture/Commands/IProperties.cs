namespace Torronix.ApciPlus.Architecture.Commands;

/// <summary>
/// Base of the property sets given to requests.
/// </summary>
public interface IProperties
{
}
