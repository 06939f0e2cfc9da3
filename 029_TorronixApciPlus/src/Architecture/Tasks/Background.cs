using System;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.Tasks
{
    /// <summary>
    /// Encapsulates a background task in the same way as a BusyTask but moves the heavy work off the caller thread, making sure that
    /// the UI thread is never blocked.
    /// </summary>
    /// <typeparam name="TaskType"></typeparam>
    class Background<TaskType> : TaskBase, IBackground where TaskType : ITask
    {
        public Background(TaskType background) : base(background.Priority)
        {
            // Keeps the wrapped task so it can be run on the thread pool and report on this task's
            // behalf.
            BackgroundTask = (ITask)background;
        }

        public override void Dispose()
        {
            base.Dispose();
            BackgroundTask.Dispose();
        }

        public override void Execute()
        {
            // Wake-ups from the inner task are dropped; ExecuteDone wakes this task once the inner
            // run has ended.
            BackgroundTask.WakeUpFcn = () => { }; // Discard any WakeUp - this.BusyTask will be enough, so ignore
            executeStarted = true;
            // The continuation observes the result so an exception thrown by the inner task is
            // recorded and not left unobserved.
            System.Threading.Tasks.Task? ignored = System.Threading.Tasks.Task.Run(BackgroundTask.Execute).ContinueWith(ExecuteDone);
        }

        // If idle, started but not done, or done
        public override TaskState State
        {
            get
            {
                // Never started?
                if (!executeStarted) return TaskState.Idle;

                // Not yet done?
                if (!executeFinished) return TaskState.Busy;

                // If our encapsulated task is done, report on its behalf
                return base.Exception == null ? BackgroundTask.State : TaskState.Failed;
            }
        }

        /// <summary>
        /// Either lets the task conclude with its own Exception or shows that this execution framework itself failed when trying to move
        /// the task to the background.
        /// </summary>
        public override Exception Exception => base.Exception ?? BackgroundTask.Exception;

        public ITask BackgroundTask { get; set; }

        private async System.Threading.Tasks.Task ExecuteDone(System.Threading.Tasks.Task result)
        {
            try
            {
                // The exception of the inner run must be caught here so it does not tear down the application; Set below records it.
                await result;
            }
            catch (Exception e)
            {
                // Records the exception from the thread-pool run on this task, so State reports
                // Failed.
                Set(e);
            }

            // Set only after the exception is recorded, so State never reports a finished run
            // before the failure is visible.
            executeFinished = true;
            WakeUp();
        }

        bool executeFinished;
        bool executeStarted;

        public override TimeMonitor TimeMonitor
        {
            get { return base.TimeMonitor; }
            set
            {
                // The inner task gets the same monitor, so time is measured where the work runs.
                BackgroundTask.TimeMonitor = value;
                base.TimeMonitor = value;
            }
        }
    }
}
