namespace ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// Progress of an actor's work, carried by the progress and completion messages.
/// </summary>
internal interface IProgress
{
    uint Value { get; }

    ProgressStatus Status { get; }

    ProgressType Type { get; }

    IProgress Clone();

    void MarkAsCompleted();

    void MarkAsErrored();

    void MarkAsCancelled();
}
