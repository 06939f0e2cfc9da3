namespace Torronix.ApciPlus.Architecture.Tasks
{
    /// <summary>
    /// Tracks its respective <see cref="ITask"/> and decides the progress based on its completion-state.
    /// A down-to-earth implementation, which for example can be used with a single <see cref="Paus"/> task.
    /// Evaluates 10000 (1:st), until the task is complete (then evaluates 0).
    /// </summary>
    class BinaryProgressTracker : ProgressTracker
    {
        /// <summary>
        /// Zero initial time estimate: progress only moves when Done sets the basis points left to
        /// 0.
        /// </summary>
        public BinaryProgressTracker() : base(0)
        {
        }

        protected override void HandleStart()
        {
        }

        protected override void HandleDone()
        {
        }

        public override uint Evaluate()
        {
            // Reports 10000 until Done with success, then 0.
            return (uint)BasisPointsLeft;
        }
    }
}
