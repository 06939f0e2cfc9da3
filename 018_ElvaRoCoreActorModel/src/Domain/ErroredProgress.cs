namespace ElvaRo.Core.ActorModel.Domain;

using ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// A progress that is errored and <see cref="ProgressStatus.Errored" />.
/// </summary>
internal class ErroredProgress : IProgress
{
    /// <summary>
    ///     Singleton instance of <see cref="ErroredProgress" />
    /// </summary>
    public static readonly IProgress Instance = new ErroredProgress();

    /// <summary>
    ///     Singleton Constructor
    /// </summary>
    private ErroredProgress()
    {
    }

    /// <summary>
    /// Fixed at 100 so a failed child counts as a full share and the overall value can still reach
    /// 100.
    /// </summary>
    public uint Value => 100;

    public ProgressStatus Status => ProgressStatus.Errored;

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
