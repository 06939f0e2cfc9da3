/*
 * Tracks the progress of preparing an offline package as a sequence of steps, each with its own
 * progress value, and derives an overall percentage from them. Setting TotalStepsNumber or
 * CurrentProgress recomputes OverallProgress, and BumpStep advances one step and resets the step's
 * progress. Clone copies every value into a new instance.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.PackageAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Infrastructure.Domain.PackageManager;

internal class PrepareOfflineContext : IPrepareOfflineOutput
{
    private int currentProgress;
    private int totalStepsNumber;
    private int currentStepNumber;

    public IChassisIdentifier ChassisIdentifier { get; set; }

    public int CurrentStepNumber
    {
        // Stored zero-based and exposed one-based; init subtracts one, so Clone round-trips the
        // value.
        get => this.currentStepNumber + 1;
        init => this.currentStepNumber = value - 1;
    }

    public int TotalStepsNumber
    {
        get => this.totalStepsNumber; set
        {
            this.totalStepsNumber = value;
            RecalculateOverallProgress();
        }
    }

    public string CurrentStepName { get; set; }

    public int CurrentProgress
    {
        get => this.currentProgress; set
        {
            this.currentProgress = value;
            RecalculateOverallProgress();
        }
    }

    public int OverallProgress { get; private set; }

    public string Id { get; init; } = Guid.NewGuid().ToString();
    public IReadOnlyList<string> DisplayTexts { get; set; }

    public PackageState State { get; set; }

    public ExceptionBase Error { get; set; }

    public void BumpStep(string stepName)
    {
        // Stops advancement past the last step: with 3 steps the stored index can reach 2 but
        // never 3.
        if (this.currentStepNumber == this.TotalStepsNumber - 1)
        {
            throw new InvalidOperationException("Step can NOT be bumped, because it's already in the last step.");
        }

        this.CurrentStepName = stepName;
        this.currentStepNumber++;
        // Assigned after the index changes, so the setter recomputes OverallProgress for the new
        // step.
        this.CurrentProgress = 0;
    }

    /// <summary>
    /// CurrentStepNumber is initialized after the recomputing setters, so OverallProgress is copied
    /// explicitly rather than recomputed.
    /// </summary>
    public PrepareOfflineContext Clone() =>
        new()
        {
            ChassisIdentifier = this.ChassisIdentifier,
            CurrentProgress = this.CurrentProgress,
            TotalStepsNumber = this.TotalStepsNumber,
            CurrentStepName = this.CurrentStepName,
            CurrentStepNumber = this.CurrentStepNumber,
            DisplayTexts = this.DisplayTexts,
            Error = this.Error,
            Id = this.Id,
            OverallProgress = this.OverallProgress,
            State = this.State,
        };

    private void RecalculateOverallProgress()
    {
        // Each finished step counts as 100 points, and the sum is divided by the step count.
        // Example: stored index 1 of 4 with progress 50 gives (100 + 50) / 4 = 37.5, truncated to
        // 37.
        var smoothCurrentProgress = ((this.currentStepNumber * 100d) + this.currentProgress) / this.TotalStepsNumber;
        this.OverallProgress = (int)smoothCurrentProgress;
    }
}
