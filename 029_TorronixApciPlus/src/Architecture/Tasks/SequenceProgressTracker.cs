/*
 * Tracks a task set's progress by combining its children's trackers. The initial estimate is the
 * sum of their initial estimates, and each Evaluate sums their current remaining times and passes
 * the total to Recalculate.
 */
using System;

namespace Torronix.ApciPlus.Architecture.Tasks
{
    internal class SequenceProgressTracker : ProgressTracker
    {
        private readonly TaskSet taskSet;

        public SequenceProgressTracker(TaskSet taskSet) : base(CalculateInitialEstimate(taskSet))
        {
            this.taskSet = taskSet;
        }

        /// <summary>
        /// Only children present at construction count, and tasks without a tracker add zero. For
        /// example, trackers of 300 and 700 µs plus one untracked task give 1000 µs.
        /// </summary>
        private static UInt64 CalculateInitialEstimate(TaskSet taskSet)
        {
            UInt64 totalUs = 0;
            foreach (TaskBase task in taskSet.Tasks)
            {
                if (task.ProgressTracker != null)
                    totalUs += task.ProgressTracker.InitialEstimateUs;
            }
            return totalUs;
        }

        public override uint Evaluate()
        {
            UInt64 timeLeftUs = 0;
            foreach (TaskBase task in taskSet.Tasks)
            {
                if (task.ProgressTracker != null)
                {
                    // Each child is evaluated before its TimeLeftEstimateUs is added, so the sum
                    // uses fresh values.
                    task.ProgressTracker.Evaluate();
                    timeLeftUs += task.ProgressTracker.TimeLeftEstimateUs;
                }
            }
            return Recalculate(timeLeftUs);
        }

        protected override void HandleStart()
        {
        }

        protected override void HandleDone()
        {
        }
    }
}
