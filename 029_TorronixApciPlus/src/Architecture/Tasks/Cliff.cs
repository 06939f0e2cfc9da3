/*
 * Three small tasks. The generic Cliff calls an action on a given task and then reports Completed.
 * VoidTask completes at once with priority 0. The non-generic Cliff runs a plain action under a
 * BinaryProgressTracker and catches any exception. Both Cliff variants take their priority from
 * the task they are built from.
 */
using System;

namespace Torronix.ApciPlus.Architecture.Tasks
{
    class Cliff<TaskType> : Task, ICliff where TaskType : TaskBase
    {
        private readonly TaskType task;
        private readonly Action<TaskType> jump;

        public Cliff(TaskType task, Action<TaskType> jump) : base(task.Priority)
        {
            this.task = task;
            this.jump = jump;
        }

        public override void Execute()
        {
            ProgressTracker?.Start();
            jump(task);
            Set(TaskState.Completed);
        }
    }

    class VoidTask : Task
    {
        public VoidTask() : base(0)
        {
        }

        public override void Execute()
        {
            Set(TaskState.Completed);
        }
    }

    class Cliff : Task, ICliff
    {
        private ITask parent;
        private readonly Action jump;

        public Cliff(ITask parent, Action jump) : base(parent.Priority)
        {
            this.parent = parent;
            this.jump = jump;
            ProgressTracker = new BinaryProgressTracker();
        }

        public override void Execute()
        {
            ProgressTracker?.Start();
            // If jump throws, Completed is never set and the exception is passed to Set(e), so it
            // does not leave Execute.
            try
            {
                jump();
                Set(TaskState.Completed);
            }
            catch (Exception e)
            {
                Set(e);
            }
        }
    }
}
