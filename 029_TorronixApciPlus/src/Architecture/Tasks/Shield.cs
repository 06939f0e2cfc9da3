/*
 * Wraps another task so that its failure can be reported as completion. State, progress,
 * exception, time monitor, disposal and execution all pass through to the wrapped task. While
 * shielding is on and the delegate accepts it, a Failed state is read as Completed, and Unshield
 * restores the real state. The wrapped task's Exception stays visible even when State reads
 * Completed.
 */
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Checking;

using System;

namespace Torronix.ApciPlus.Architecture.Tasks
{
    /// <summary>
    /// Shield a task from reporting its failure.
    /// </summary>
    /// <typeparam name="TaskType">The task to shield</typeparam>
    internal class Shield<TaskType> : TaskBase, IShield where TaskType : ITask
    {
        private readonly ReportFailedAsCompletedDelegate reportFailedAsCompleted;

        /// <summary>
        /// The default delegate accepts every failure, so any failure reads as Completed until
        /// Unshield is called.
        /// </summary>
        public Shield(TaskType shielded) : this(shielded, (t) => true)
        {
        }

        public Shield(TaskType shielded, ReportFailedAsCompletedDelegate reportFailedAsCompleted) : base(shielded.Priority)
        {
            Shielded = shielded;
            this.reportFailedAsCompleted = reportFailedAsCompleted;
        }

        public override void Dispose()
        {
            Shielded.Dispose();
        }

        public override Utilities.TimeMonitor TimeMonitor
        {
            set
            {
                TaskType tmp = Shielded;
                tmp.TimeMonitor = value;
            }
            get
            {
                return Shielded.TimeMonitor;
            }
        }

        public override Progress GetProgress()
        {
            return Shielded.GetProgress();
        }

        /// <summary>
        /// Any exception thrown by the wrapped task while popping its items is swallowed, and null
        /// is returned instead.
        /// </summary>
        public override object PopProgressItems()
        {
            try
            {
                TaskType tmp = Shielded;
                return tmp.PopProgressItems();
            }
            catch
            {
                return null;
            }
        }

        private bool isShielded = true;

        public delegate bool ReportFailedAsCompletedDelegate(TaskType task);

        public TaskType Shielded { get; private set; }

        ITask IShield.Shielded => Shielded;

        /// <summary>
        /// The wrapper's wake-up function is handed to the wrapped task before each run, so the
        /// wrapped task's state changes notify the same runner.
        /// </summary>
        public sealed override void Execute()
        {
            TaskType tmp = Shielded;
            tmp.WakeUpFcn = WakeUpFcn;
            tmp = Shielded;
            tmp.Execute();
        }

        public override TaskState State
        {
            get
            {
                var state = Shielded.State;
                // The delegate is consulted on every read, so its answer may change between reads.
                // States other than Failed are passed through unchanged.
                if (isShielded && state == TaskState.Failed)
                {
                    if (reportFailedAsCompleted(Shielded))
                    {
                        return TaskState.Completed;
                    }
                }
                return state;
            }
        }

        public override Exception Exception
        {
            get
            {
                return Shielded.Exception;
            }
        }

        public void Unshield()
        {
            isShielded = false;
        }
    }
}
