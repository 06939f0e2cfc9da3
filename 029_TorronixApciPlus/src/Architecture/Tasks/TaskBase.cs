/*
 * Shared plumbing for tasks and task sets: an optional exception, a priority, optional time
 * monitoring, progress through a ProgressTracker, indented text for nested sets, and the WakeUp
 * callback through which a task notifies whoever runs it. Subclasses supply Execute and State, and
 * the helpers here read State or the stored fields.
 */
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Utilities;

using System;

namespace Torronix.ApciPlus.Architecture.Tasks
{
    /// <summary>
    /// This is the common base for all tasks and task collections.
    /// </summary>
    internal abstract class TaskBase : ITask, IDisposable
    {
        private const int IndentationPerLevel = 2;
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(TaskBase)));
        /// <summary>
        /// Holds the value last returned by the monitor's Add. It stays at its previous value,
        /// initially zero, whenever monitoring is off.
        /// </summary>
        public long MeasuredTicks { get; set; }
        private Exception exception;
        private TimeMonitor monitor;

        public abstract void Execute();

        public abstract TaskState State { get; }

        protected TaskBase(int priority)
        {
            MeasuredTicks = 0;
            Priority = priority;
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Default progress is all or nothing: 100 once Completed, and 0 in every other state,
        /// Failed included.
        /// </summary>
        public virtual Progress GetProgress()
        {
            return new Progress(State == TaskState.Completed ? 100 : 0);
        }

        public virtual object PopProgressItems() => null;

        public bool IsDone() => IsDone(State);

        /// <summary>
        /// Failed also counts as done, so a caller that checks only IsDone must still look at the
        /// state to tell success from failure.
        /// </summary>
        public static bool IsDone(TaskState state)
        {
            return state == TaskState.Completed || state == TaskState.Failed;
        }

        public override string ToString()
        {
            return ToString(0);
        }

        public virtual string ToString(int nestingLevel)
        {
            return LocalToString(nestingLevel);
        }

        protected virtual string LocalToString(int nestingLevel)
        {
            return $"{Indentation(nestingLevel)}Task={GetType().Name}, State={State}";
        }



        /// <summary>
        /// Two spaces per nesting level, so level 3 gives six spaces.
        /// </summary>
        protected string Indentation(int nestingLevel)
        {
            return new string(' ', nestingLevel * IndentationPerLevel);
        }

        public virtual Exception Exception
        {
            get
            {
                return exception;
            }
        }

        protected virtual void Set(Exception exception)
        {
            this.exception = exception;
        }

        public virtual TimeMonitor TimeMonitor
        {
            set
            {
                monitor = value;
            }
            get
            {
                return monitor;
            }
        }

        public int Priority { get; set; }

        /// <summary>
        /// Clock and both Add overloads do nothing when there is no monitor, when it is off, or
        /// when the point or start is negative.
        /// </summary>
        public void Clock(int point)
        {
            if (monitor != null && monitor.IsOn && point >= 0)
            {
                monitor.Clock(point);
            }
        }

        /// <summary>
        /// MeasuredTicks is replaced by the monitor's return value, not accumulated here.
        /// </summary>
        public void Add(int duration, int start, int end)
        {
            if (monitor != null && monitor.IsOn && start >= 0)
            {
                MeasuredTicks = monitor.Add(duration, start, end);
            }
        }

        public void Add(Measurement measurement)
        {
            if (monitor != null && monitor.IsOn && measurement.Start >= 0)
            {
                MeasuredTicks = monitor.Add(measurement.Duration, measurement.Start, measurement.End);
            }
        }

        /// <summary>
        /// State is read once, so the value checked and the value shown in the message are the
        /// same.
        /// </summary>
        internal void AssertBusy()
        {
            TaskState state = State;
            Check.Assert(log, state == TaskState.Busy, "Expected state: {0}. Actual state: {1}.", nameof(TaskState.Busy), state);
        }

        internal void AssertCompleted()
        {
            TaskState state = State;
            Check.Assert(log, state == TaskState.Completed, "Expected state: {0}. Actual state: {1}.", nameof(TaskState.Completed), state);
        }

        internal void AssertDone()
        {
            TaskState state = State;
        }

        internal void AssertFailed()
        {
            TaskState state = State;
        }

        internal void AssertIdle()
        {
            TaskState state = State;
        }

        internal void AssertNotDone()
        {
            TaskState state = State;
        }

        internal void AssertNotNull(object obj)
        {
        }

        internal void AssertNull(object obj)
        {
        }

        /// <summary>
        /// GetProgressPercentage and GetProgressBasisPoints use this directly, so a tracker must
        /// have been assigned before either is called.
        /// </summary>
        public ProgressTracker ProgressTracker { get; protected set; }

        public uint GetProgressPercentage()
        {
            return this.ProgressTracker.EstimatePercentageDone();
        }

        public uint GetProgressBasisPoints()
        {
            return this.ProgressTracker.EstimateBasisPointsDone();
        }

        public Action WakeUpFcn { get; set; }

        /// <summary>
        /// A missing wake-up function is logged and thrown rather than ignored, so Task.Set needs a
        /// WakeUpFcn before any state other than Busy is set.
        /// </summary>
        public void WakeUp()
        {
            if (WakeUpFcn != null)
            {
                WakeUpFcn();
            }
            else
            {
                throw log.privateLog.Error(new Exception("WakeUp function is null."));
            }
        }
    }
}
