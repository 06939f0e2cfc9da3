namespace Torronix.ApciPlus.Architecture.Tasks;

/// <summary>
/// Provides functions for querying for progress information
/// </summary>
internal interface IProgress
{
    /// <summary>
    /// Gives an estimate of the percenage of progress made between two events
    /// </summary>
    /// <returns>Percentage of progress estimation expressed as an integer whose range is from 0 to 100</returns>
    uint EstimatePercentageDone();

    /// <summary>
    /// Gives an estimate of the percenage of progress made between two events
    /// </summary>
    /// <returns>Percentage of progress estimation expressed as an integer whose range is from 0 to 10000</returns>
    uint EstimateBasisPointsDone();
}
