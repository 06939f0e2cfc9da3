namespace ElvaRo.Infrastructure.Interfaces;

/// <summary>
/// Prepares packages for offline use; no member is called yet.
/// </summary>
internal interface IOfflinePreparerService
{
}
