/*
 * Groups child tasks behind one lock and presents them as a single task. Subclasses choose which
 * idle child runs next and how child states combine. This class runs one chosen child per Execute,
 * starts the progress tracker, derives State from a stored exception or the combined child state,
 * and passes the time monitor and wake-up function down to children. It also renders the tree as
 * text and searches it for the first failure.
 */
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Checking;

using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

namespace Torronix.ApciPlus.Architecture.Tasks
{
    /// <summary>
    /// Task set is a collection of tasks, that must be executed together.
    /// </summary>
    internal abstract class TaskSet : TaskBase
    {
        protected Lock Lock { get; } = new Lock();
        private readonly List<ITask> tasks = [];
        protected abstract ITask GetIdleTask();
        protected abstract TaskState EvaluateState();
        private bool isStarted;

        internal TaskSet(int priority) : base(priority)
        {
        }

        public override void Dispose()
        {
            using (Lock.EnterScope())
            {
                foreach (var task in tasks)
                {
                    task.Dispose();
                }
            }
        }

        /// <summary>
        /// The Single helpers throw when more than one child matches, and Single, First and Last
        /// also throw when none matches. The OrDefault variants give a null result when nothing
        /// matches.
        /// </summary>
        protected T SingleOrDefaultOfType<T>()
        {
            return (T)tasks.SingleOrDefault((ITask t) => t is T);
        }

        protected T SingleOfType<T>()
        {
            return (T)tasks.Single((ITask t) => t is T);
        }

        protected T FirstOrDefaultOfType<T>()
        {
            return (T)tasks.FirstOrDefault((ITask t) => t is T);
        }

        protected T FirstOfType<T>()
        {
            return (T)tasks.First((ITask t) => t is T);
        }

        protected T LastOrDefaultOfType<T>()
        {
            return (T)tasks.LastOrDefault((ITask t) => t is T);
        }

        protected T LastOfType<T>()
        {
            return (T)tasks.Last((ITask t) => t is T);
        }

        protected IEnumerable<T> TasksOfType<T>()
        {
            return tasks.Where((ITask t) => t is T).Cast<T>();
        }

        public override TaskState State
        {
            get
            {
                // A stored exception overrides the children, so the set reads Failed even if every
                // child completed.
                if (Exception != null)
                {
                    return TaskState.Failed;
                }
                var state = EvaluateState();
                // The tracker is told about completion on every read that finds the set done, not
                // only on the first.
                if (ProgressTracker != null && IsDone(state))
                {
                    ProgressTracker.Done(state == TaskState.Completed);
                }
                return state;
            }
        }

        /// <summary>
        /// Nested sets are searched through rather than checked themselves, so only their leaf
        /// tasks are compared. A shield or other wrapper is not a TaskSet, so its own State is
        /// compared.
        /// </summary>
        internal bool IsAnyTask(TaskState state)
        {
            using (Lock.EnterScope())
            {
                foreach (var t in tasks)
                {
                    var ts = t as TaskSet;
                    if (ts != null)
                    {
                        if (ts.IsAnyTask(state))
                            return true;
                        continue;
                    }
                    if (t.State == state)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Each call starts at most one child, so a runner has to call Execute repeatedly until the
        /// set is done. When GetIdleTask returns null, nothing runs on that call. The tracker is
        /// started on the first call that finds one assigned.
        /// </summary>
        public override void Execute()
        {
            if (ProgressTracker != null && !isStarted)
            {
                isStarted = true;
                ProgressTracker.Start();
            }

            ITask t = GetIdleTask();
            if (t != null)
            {
                // The child receives this set's wake-up function, so its state changes notify the
                // same runner.
                t.WakeUpFcn = WakeUpFcn;
                t.Execute();
            }
        }

        public override string ToString(int nestingLevel)
        {
            return LocalToString(nestingLevel) + TasksToString(nestingLevel);
        }

        /// <summary>
        /// At nesting level 1, each brace sits on its own CRLF line indented two spaces, and each
        /// child is rendered at level 2.
        /// </summary>
        protected virtual string TasksToString(int nestingLevel)
        {
            using (Lock.EnterScope())
            {
                StringBuilder tasksStr = new StringBuilder("\r\n" + Indentation(nestingLevel) + "{");
                foreach (ITask t in Tasks)
                {
                    tasksStr.Append("\r\n" + t.ToString(nestingLevel + 1));
                }
                tasksStr.Append("\r\n" + Indentation(nestingLevel) + "}");
                return tasksStr.ToString();
            }
        }

        /// <summary>
        /// Get the first exception from the failed tasks.
        /// </summary>
        internal virtual Exception GetFirstException()
        {
            // Searches depth first in list order, and a failed child holding an exception wins.
            // Otherwise the search descends into any child that is a TaskSet, or that holds one as
            // its shielded or background task. A shield reporting a failure as Completed is
            // skipped at its own level, but its inner set is still searched.
            using (Lock.EnterScope())
            {
                foreach (var t in tasks)
                {
                    if (t.Exception != null && t.State == TaskState.Failed)
                    {
                        // Before the exception is returned, its Source is overwritten with the
                        // failing task's text rendering.
                        t.Exception.Source = t.ToString();
                        return t.Exception;
                    }
                    TaskSet set;
                    var shield = t as IShield;
                    if (shield != null)
                        set = shield.Shielded as TaskSet;
                    else
                    {
                        var background = t as IBackground;
                        if (background != null)
                            set = background.BackgroundTask as TaskSet;
                        else
                            set = t as TaskSet;
                    }
                    if (set != null)
                    {
                        Exception e = set.GetFirstException();
                        if (e != null)
                            return e;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        internal IList<ITask> Tasks
        {
            get
            {
                return tasks;
            }
        }

        public override Utilities.TimeMonitor TimeMonitor
        {
            // A new monitor replaces the old one on the set and on every current child; the getter
            // is inherited.
            set
            {
                using (Lock.EnterScope())
                {
                    base.TimeMonitor = value;
                    foreach (var task in tasks)
                    {
                        task.TimeMonitor = value;
                    }
                }
            }
        }

        /// <summary>
        /// A new child takes the set's current monitor, matching the children added before it.
        /// </summary>
        internal void Add(ITask task)
        {
            using (Lock.EnterScope())
            {
                tasks.Add(task);
                task.TimeMonitor = TimeMonitor;
            }
        }

        internal void Insert(int index, ITask task)
        {
            using (Lock.EnterScope())
            {
                tasks.Insert(index, task);
                task.TimeMonitor = TimeMonitor;
            }
        }

        /// <summary>
        /// Removes the first occurrence of each given task, and tasks not in the set are ignored.
        /// </summary>
        internal void Remove(IEnumerable<ITask> toBeRemoved)
        {
            using (Lock.EnterScope())
            {
                foreach (var t in toBeRemoved)
                {
                    tasks.Remove(t);
                }
            }
        }
    }
}
