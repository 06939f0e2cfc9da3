namespace Torronix.ApciPlus.Architecture.Tasks;

/// <summary>
/// Provides access to a protected task
/// </summary>
internal interface IShield
{
    /// <summary>
    /// Null when nothing is shielded.
    /// </summary>
    ITask? Shielded
    {
        get;
    }
}
