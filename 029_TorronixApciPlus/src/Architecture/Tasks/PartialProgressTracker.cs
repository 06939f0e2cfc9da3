using System.Collections.Generic;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.Tasks;
/// <summary>
/// PartialProgressTracker
/// distributes progress into two parts, one simulated like in SequenceProgressTracker until a certain
/// amount of time has passed was passed or a number of require tasks done.
///
/// This location is the supportable input through a manual implementation,
/// unlike the other "Trackers", this implementation is static in terms of what it needs to do.
/// </summary>
class PartialProgressTracker : ProgressTracker
{
    /// <summary>
    /// Phase two starts only when every registered task has been reported done.
    /// </summary>
    private readonly Dictionary<TaskBase, bool> phaseOneTasks = [];
    private readonly TaskSet taskSet;
    private uint phaseOneTotalTimeMs;
    private uint phaseOnePercentage;
    private bool phaseOneDone;
    private uint numberOfActiveTasksStartPhase2 = 0;
    private uint hightestSentPercent;
    private Stopwatch stopwatch;

    public PartialProgressTracker(
        TaskSet taskSet,
        uint phaseOneTotalTimeMs,
        uint phaseOnePercentage) :
        base(phaseOneTotalTimeMs)
    {
        this.taskSet = taskSet;
        this.phaseOneTotalTimeMs = phaseOneTotalTimeMs;
        this.phaseOnePercentage = phaseOnePercentage;
        phaseOneDone = false;
    }

    public void RegisterPartialTask(TaskBase task)
    {
        phaseOneTasks.TryAdd(task, false);
    }

    public void PartialTaskDone(TaskBase task)
    {
        if (phaseOneTasks.ContainsKey(task))
        {
            phaseOneTasks[task] = true;
        }

        foreach (var kvp in phaseOneTasks)
        {
            if (!kvp.Value)
            {
                return; // not done yet
            }
        }
        phaseOneDone = true;
        // Snapshot of unfinished leaf tasks at the start of phase two; later counts are measured
        // against it.
        numberOfActiveTasksStartPhase2 = CountTasks(taskSet);
    }

    private uint CountTasks(TaskBase taskBaseIn)
    {
        TaskBase? taskBase = taskBaseIn;
        if (taskBase.State == TaskState.Failed || taskBase.State == TaskState.Completed)
        {
            return 0;
        }

        // A shield is counted by the task it wraps, but only after its own state has been checked.
        if (taskBaseIn is IShield shield)
        {
            taskBase = shield.Shielded as TaskBase;
        }

        if (taskBaseIn is ICliff)
        {
            // skip the call to cliff function and all variants of parallel/seriell tasks etc.
            // as they are not interesting in this matter, this is abit iffy but the alternative
            // is making it even more complex, consider ignoring part of this calc and instead just
            // hack on cliff functions to evaluate them as +1/1.
            return 0;
        }

        if (taskBaseIn is IBridge)
        {
            // Ignore bridges
            return 0;
        }

        if (taskBase is TaskSet innerSet)
        {
            uint numOfTasks = 0;
            foreach (var task in innerSet.Tasks)
            {
                var innerTask = task as TaskBase;
                numOfTasks += CountTasks(innerTask);
            }

            return numOfTasks;
        }
        // Any other unfinished task counts as one leaf.
        return 1;
    }

    public override uint EstimatePercentageDone()
    {
        if (taskSet.State == TaskState.Completed || taskSet.State == TaskState.Failed)
        {
            return 100;
        }

        uint newPercent = 0;
        if (!phaseOneDone)
        {
            stopwatch ??= new Stopwatch();

            // Phase one is driven by time: after half of phaseOneTotalTimeMs with
            // phaseOnePercentage 40 this gives 20, capped at 40.
            double elapsedMs = stopwatch.Ticks * 1000.0 / Stopwatch.TicksPerSecond;
            double estimatedTotalMs = phaseOneTotalTimeMs;
            double durationToPercent = phaseOnePercentage;

            double estimatedPercentLeft = elapsedMs / estimatedTotalMs;
            if (estimatedPercentLeft > 1)
            {
                estimatedPercentLeft = 1;
            }

            newPercent = (uint)(estimatedPercentLeft * durationToPercent);
        }
        else
        {
            double activeTasks = CountTasks(taskSet);
            double endAt = phaseOnePercentage;
            double percentLeftToDistributeInPhase2 = 100.0 - endAt;
            // If more tasks appear than at the snapshot, the snapshot is raised so the result
            // cannot go below phaseOnePercentage.
            if (activeTasks > numberOfActiveTasksStartPhase2) // just in case
            {
                numberOfActiveTasksStartPhase2 = (uint)activeTasks;
            }

            double startNumActiveTasks = numberOfActiveTasksStartPhase2;
            // Spreads the remaining percent over finished leaves. With phase one at 40, a snapshot
            // of 10 and 4 left, this gives 40 + 6/10 * 60 = 76.
            newPercent = (uint)((((startNumActiveTasks - activeTasks) / startNumActiveTasks) * percentLeftToDistributeInPhase2) + endAt);
        }

        // 100 is reported only by the completed or failed branch above, so an estimate is capped
        // at 99.
        if (newPercent >= 100)
        {
            newPercent = 99;
        }

        // Results never decrease; a lower estimate repeats the highest value already returned.
        if (newPercent > hightestSentPercent)
        {
            hightestSentPercent = newPercent;
            return newPercent;
        }
        else
        {
            return hightestSentPercent; // do not return lower values simulating a abit more random timeleft
        }
    }

    public override uint Evaluate()
    {
        // Do nothing, this class does not use Evaluate
        return 0;
    }

    protected override void HandleStart()
    {
    }

    protected override void HandleDone()
    {
    }
}
