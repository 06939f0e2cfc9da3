using System.Threading;

namespace Torronix.ApciPlus.Architecture.Tasks
{
    /// <summary>
    /// A Task that stop execution until continue is called.
    /// If never called, the task will be stuck at busy forever.
    /// </summary>
    class Paus : Task
    {
        public Paus(int priority) : base(priority) { }

        /// <summary>
        /// Signalled once the pause becomes Busy, so a waiting thread knows the task has reached
        /// its stop point.
        /// </summary>
        internal readonly ManualResetEvent busyEvent = new ManualResetEvent(false);

        public override void Execute()
        {
            if (isContinueCalled)
            {
                Set(TaskState.Completed);
            }
            else
            {
                Set(TaskState.Busy);
                busyEvent.Set();
            }
        }

        public void Continue()
        {
            isContinueCalled = true;
            // Back to Idle so the scheduler runs Execute again, which now completes.
            Set(TaskState.Idle);
        }

        bool isContinueCalled = false;
    }
}
