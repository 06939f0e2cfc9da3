/*
 * Runs its tasks strictly in list order. Only the first task not yet completed can be handed out,
 * and the set's state mirrors that task's state, so a busy or failed task holds back every task
 * after it.
 */
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Checking;

using System;

namespace Torronix.ApciPlus.Architecture.Tasks
{
    /// <summary>
	/// Encapsulates a set of tasks, that should be executed sequentially. 
	/// </summary>
    internal class SequentialTaskSet : TaskSet
    {
        /// <summary>
        /// The last task handed out as idle, so NewTaskEvent fires once per task rather than on
        /// every poll.
        /// </summary>
        protected ITask mostRecentIdleTask;
        internal SequentialTaskSet(int priority) : base(priority) { }

        internal event Action<ITask> NewTaskEvent;

        protected override string LocalToString(int nestingLevel)
        {
            return base.LocalToString(nestingLevel) + ", Type=Sequential";
        }

        protected void OnNewTask(ITask task)
        {
            NewTaskEvent?.Invoke(task);
        }

        /// <summary>
        /// [Completed, Idle, Idle] returns the second task, and [Completed, Busy, Idle] returns
        /// null, as does an empty or all-completed list. The event is raised while Lock is held.
        /// </summary>
        protected override ITask GetIdleTask()
        {
            using (Lock.EnterScope())
            {
                foreach (var t in Tasks)
                {
                    TaskState state = t.State;
                    if (state == TaskState.Completed)
                        continue;
                    if (state == TaskState.Idle)
                    {
                        // Activate it
                        if (t != mostRecentIdleTask)
                        {
                            mostRecentIdleTask = t;
                            OnNewTask(t);
                        }
                        return t;
                    }
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// An empty or all-completed list yields Completed. Otherwise the first non-completed
        /// task's state is returned, for example Failed for [Completed, Failed, Idle].
        /// </summary>
        protected override TaskState EvaluateState()
        {
            using (Lock.EnterScope())
            {
                foreach (var task in Tasks)
                {
                    TaskState taskState = task.State;
                    if (taskState != TaskState.Completed)
                    {
                        return taskState;
                    }
                    else
                        continue;
                }
                return TaskState.Completed;
            }
        }
    }
}
