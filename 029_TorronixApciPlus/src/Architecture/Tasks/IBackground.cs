namespace Torronix.ApciPlus.Architecture.Tasks;

/// <summary>
/// Provides access to a background task
/// </summary>
internal interface IBackground
{
    /// <summary>
    /// Null when there is no background task.
    /// </summary>
    ITask? BackgroundTask
    {
        get;
    }
}
