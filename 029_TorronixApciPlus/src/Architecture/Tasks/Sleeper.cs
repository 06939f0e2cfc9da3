using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Checking;


namespace Torronix.ApciPlus.Architecture.Tasks
{
    /// <summary>
    /// Sleeps for a specific time period. Nothing else happens during that time.
    /// Sleepers are typically used to generate 'background' delays, so the program does not
    /// terminate immediately after all visible action is done..
    /// </summary>
    internal class Sleeper : TaskBase
    {
        private readonly ulong durationUs;
        private Utilities.Stopwatch stopwatch;

        public Sleeper(ulong durationUs, int priority) : base(priority)
        {
            this.durationUs = durationUs;
        }

        public override void Execute()
        {
            // Start sleeping
            stopwatch ??= new Utilities.Stopwatch(Utilities.Stopwatch.TimeUnit.Us);
        }

        public override TaskState State
        {
            get
            {
                if (stopwatch == null)
                    return TaskState.Idle;

                // Completed once the elapsed microseconds reach durationUs, so a duration of 0
                // completes as soon as the task has started.
                return (ulong)stopwatch.Time < durationUs ? TaskState.Busy : TaskState.Completed;
            }
        }
    }
}
