/*
 * Stands for a progress that has not started: its value is zero, its status is NotInitialized, and
 * Clone returns the one shared instance because the object holds no state.
 */
namespace ElvaRo.Core.ActorModel.Domain;

using ElvaRo.Core.ActorModel.Interfaces;

internal class EmptyProgress : IProgress
{
    /// <summary>
    ///     Singleton instance of <see cref="EmptyProgress" />
    /// </summary>
    public static readonly IProgress Instance = new EmptyProgress();

    /// <summary>
    ///     Singleton Constructor
    /// </summary>
    private EmptyProgress()
    {
    }

    public uint Value => 0;

    public ProgressStatus Status => ProgressStatus.NotInitialized;

    public ProgressType Type => ProgressType.Single;

    public IProgress Clone() => this;

    /// <summary>
    /// All three finishing calls are ignored, so the status stays NotInitialized.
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
