namespace Torronix.ApciPlus.Architecture.Tasks
{
    /// <summary>
    /// Marks a cliff task for the progress trackers.
    /// </summary>
    interface ICliff
    {
    }
}
