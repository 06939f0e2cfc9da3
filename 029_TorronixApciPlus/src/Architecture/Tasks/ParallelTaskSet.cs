using System;
using System.Threading;

namespace Torronix.ApciPlus.Architecture.Tasks;

class ParallelTaskSet : TaskSet
{
    /// <summary>
    /// When true, one failed child fails the whole set even while others are still idle or busy.
    /// </summary>
    protected bool failOnSingleFail = true;

    internal ParallelTaskSet(int priority) : base(priority) { }

    internal ParallelTaskSet(bool useProgressTracker, int priority) : base(priority)
    {
        if (useProgressTracker)
        {
            ProgressTracker = new SequenceProgressTracker(this);
        }
    }

    protected override string LocalToString(int nestingLevel)
    {
        return base.LocalToString(nestingLevel) + ", Type=Parallel";
    }

    protected override ITask GetIdleTask()
    {
        using Lock.Scope lockScope = Lock.EnterScope();
        foreach (ITask task in Tasks)
        {
            if (task.State == TaskState.Idle)
            {
                // Move the selected tasks to the end!
                // This way we:
                // a) evaluate the tasks round robin
                // b) evaluate the most non-critical task first in an alt set.
                // If not, the non-critical task could starve until all the other tasks were done...
                Tasks.Remove(task);
                // Moving the task to the end gives round-robin selection, so a low-priority task
                // in the set is not starved.
                Tasks.Add(task);
                return task;
            }
        }
        return null;
    }

    /// <summary>
    /// Priority of states: Failed if failOnSingleFail and any child failed, then Idle, then Busy,
    /// otherwise Completed. An empty set is Completed.
    /// </summary>
    protected override TaskState EvaluateState()
    {
        using Lock.Scope lockScope = Lock.EnterScope();
        bool failed = false;
        bool idle = false;
        bool busy = false;

        foreach (ITask task in Tasks)
        {
            TaskState state = task.State;
            switch (state)
            {
                case TaskState.Failed:
                    failed = true;
                    break;
                case TaskState.Idle:
                    idle = true;
                    break;
                case TaskState.Busy:
                    busy = true;
                    break;
            }
        }

        // Failed "shadows" Idle and Busy
        if ((failOnSingleFail) && failed)
        {
            return TaskState.Failed;
        }

        // Idle "shadows" Busy
        if (idle)
        {
            return TaskState.Idle;
        }

        // Busy does not shadow
        if (busy)
        {
            return TaskState.Busy;
        }

        // Only if none was busy, idle or failed we succeed
        return TaskState.Completed;
    }
}

class AllFinishParallelTaskSet : ParallelTaskSet
{
    internal AllFinishParallelTaskSet(int priority) : base(priority) { }

    internal AllFinishParallelTaskSet(bool useProgressTracker, int priority) : base(useProgressTracker, priority) { }

    public override Exception Exception
    {
        get
        {
            // Reports an exception only once every child has stopped; the set's own exception wins
            // over the first child's.
            TaskState state = EvaluateState();
            if (state == TaskState.Completed || state == TaskState.Failed)
            {
                if (base.Exception != null)
                {
                    return base.Exception;
                }

                return GetFirstException();
            }
            return null;
        }
    }

    /// <summary>
    /// Unlike the base set, Failed is reported only after no child is idle or busy, so every child
    /// gets to finish.
    /// </summary>
    protected override TaskState EvaluateState()
    {
        using Lock.Scope lockScope = Lock.EnterScope();
        bool failed = false;
        bool idle = false;
        bool busy = false;

        foreach (ITask task in Tasks)
        {
            TaskState state = task.State;
            switch (state)
            {
                case TaskState.Failed:
                    failed = true;
                    break;
                case TaskState.Idle:
                    idle = true;
                    break;
                case TaskState.Busy:
                    busy = true;
                    break;
            }
        }

        // Idle "shadows" Busy and Failed
        if (idle)
        {
            return TaskState.Idle;
        }

        // Busy "shadows" Failed
        if (busy)
        {
            return TaskState.Busy;
        }

        if ((!idle && !busy) && failed)
        {
            return TaskState.Failed;
        }

        // Only if none was busy, idle or failed we succeed
        return TaskState.Completed;
    }
}
