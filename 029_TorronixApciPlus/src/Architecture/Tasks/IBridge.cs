namespace Torronix.ApciPlus.Architecture.Tasks;

/// <summary>
/// Marks a bridge task for the progress trackers.
/// </summary>
interface IBridge
{
}
