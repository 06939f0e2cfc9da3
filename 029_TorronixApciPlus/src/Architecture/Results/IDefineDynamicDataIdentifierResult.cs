namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Result of a define dynamic data identifier request.
/// </summary>
public interface IDefineDynamicDataIdentifierResult
{
}
