namespace ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// NotInitialized is the default, zero, value of a new ProgressStatus.
/// </summary>
internal enum ProgressStatus
{
    NotInitialized,
    InProgress,
    Completed,
    Errored,
    Cancelled
}
