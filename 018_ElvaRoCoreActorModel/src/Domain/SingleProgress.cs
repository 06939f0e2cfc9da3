namespace ElvaRo.Core.ActorModel.Domain;

using System.Diagnostics;

using ElvaRo.Core.ActorModel.Interfaces;

[DebuggerDisplay("Single [Status:{Status} Progress:{Value}]")]
internal class SingleProgress : IProgress
{
    /// <summary>
    /// Updates stop at 99 so only an explicit finish can report 100.
    /// </summary>
    private const uint MaxProgressValue = 99;
    private const uint FinishedProgressValue = 100;

    public SingleProgress()
    {
    }

    private SingleProgress(uint value, ProgressStatus status)
    {
        Value = value;
        Status = status;
    }

    /// <summary>
    /// Never assigned, so it stays at the default ProgressType value.
    /// </summary>
    public ProgressType Type { get; }

    public uint Value { get; private set; }

    public ProgressStatus Status { get; private set; }

    /// <summary>
    /// Any update sets the status to InProgress unless already finished, while a smaller value is
    /// ignored so progress never moves backwards.
    /// </summary>
    public void UpdateProgress(uint newValue)
    {
        if (Status.IsFinished())
        {
            return;
        }

        Status = ProgressStatus.InProgress;
        if (newValue < Value)
        {
            return;
        }

        // For example, an update of 120 is stored as 99.
        Value = newValue > MaxProgressValue
            ? MaxProgressValue
            : newValue;
    }

    public void MarkAsCompleted()
        => MarkAsFinished(ProgressStatus.Completed);

    public void MarkAsErrored()
        => MarkAsFinished(ProgressStatus.Errored);

    public void MarkAsCancelled()
        => MarkAsFinished(ProgressStatus.Cancelled);

    public IProgress Clone() => new SingleProgress(Value, Status);

    /// <summary>
    /// The first final status wins; later marks are ignored.
    /// </summary>
    private void MarkAsFinished(ProgressStatus status)
    {
        // we've already marked as finished
        if (Status.IsFinished())
        {
            return;
        }

        //We are only interested in finishing the progress
        if (!status.IsFinished())
        {
            return;
        }

        // Finishing sets 100 whatever the outcome, so errored and cancelled shares also count as
        // full.
        Value = FinishedProgressValue;
        Status = status;
    }
}
