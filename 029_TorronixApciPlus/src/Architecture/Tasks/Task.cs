/*
 * Keeps a single task's state behind its own lock, and every change goes through Set. On a
 * finished state, Set signals the progress tracker and completion listeners, and it wakes the
 * runner whenever the task is not busy. Measurement bundles a duration with start and end points
 * for TaskBase.Add.
 */
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Checking;

using System;
using System.Threading;

namespace Torronix.ApciPlus.Architecture.Tasks
{
    internal struct Measurement
    {
        internal Measurement(int duration, int start, int end)
        {
            Duration = duration;
            Start = start;
            End = end;
        }
        internal int Duration;
        internal int Start;
        internal int End;
    }

    /// <summary>
    /// Task represents a simple executable block of code. Tasks are executed by a runner.
    /// </summary>
    internal abstract class Task : TaskBase
    {
        private static readonly PrivateLog log = new PrivateLog(typeof(Task));
        private TaskState state;
        protected readonly System.Threading.Lock StateLock = new System.Threading.Lock();

        internal Task(int priority) : base(priority)
        {
        }

        public override TaskState State
        {
            get
            {
                using (StateLock.EnterScope())
                {
                    return state;
                }
            }
        }

        /// <summary>
        /// On Completed or Failed, the tracker is told whether the task succeeded and
        /// CompletionEvent runs, both while StateLock is held. Any state other than Busy calls
        /// WakeUp, which throws if WakeUpFcn is null.
        /// </summary>
        protected void Set(TaskState state)
        {
            using (StateLock.EnterScope())
            {
                log.Trace("TaskState for {2} changed from {0} to {1}.", this.state, state, GetType().Name);
                this.state = state;
                if (IsDone(state))
                {

                    ProgressTracker?.Done(state == TaskState.Completed);
                    CompletionEvent?.Invoke(this);
                }
                if (this.state != TaskState.Busy)
                {
                    WakeUp();
                }
            }
        }

        /// <summary>
        /// The exception is stored before the state becomes Failed, so anyone woken by that
        /// transition can already read it.
        /// </summary>
        protected override void Set(Exception exception)
        {
            base.Set(exception);
            Set(TaskState.Failed);
        }

        public event Action<ITask> CompletionEvent;
   }
}
