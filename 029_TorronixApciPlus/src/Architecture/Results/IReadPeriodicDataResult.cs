namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Result of a read periodic data request.
/// </summary>
public interface IReadPeriodicDataResult
{
}
