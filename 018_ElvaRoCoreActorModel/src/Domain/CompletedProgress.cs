namespace ElvaRo.Core.ActorModel.Domain;

using ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// A progress that is completed and <see cref="ProgressStatus.Completed" />.
/// </summary>
internal class CompletedProgress : IProgress
{
    /// <summary>
    ///     Singleton instance of <see cref="CompletedProgress" />
    /// </summary>
    public static readonly IProgress Instance = new CompletedProgress();

    /// <summary>
    ///     Singleton Constructor
    /// </summary>
    private CompletedProgress()
    {
    }

    /// <summary>
    /// Fixed at 100 so a finished child counts as a full share when a composition averages its
    /// children.
    /// </summary>
    public uint Value => 100;

    public ProgressStatus Status => ProgressStatus.Completed;

    public ProgressType Type => ProgressType.Single;

    /// <summary>
    /// Returns itself because the instance holds no state; clones share the singleton.
    /// </summary>
    public IProgress Clone() => this;

    /// <summary>
    /// The status is already final, so marking again changes nothing.
    /// </summary>
    public void MarkAsCompleted()
    {
    }

    public void MarkAsErrored()
    {
    }

    public void MarkAsCancelled()
    {
    }
}
