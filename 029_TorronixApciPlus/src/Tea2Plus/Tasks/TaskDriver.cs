namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    using System;
    using System.Threading;
    using Torronix.ApciPlus.Architecture.Tasks;

    /// <summary>
    /// Non-generic driver for tasks with no result. It only forwards to TaskDriver&lt;object&gt;.
    /// </summary>
    internal class TaskDriver : TaskDriver<object>
    {
        /// <summary>
        /// Construct the TaskDriver.
        /// </summary>
        /// <param name="task">The task to execute</param>
        internal TaskDriver(ITask task)
            : base(task, CancellationToken.None)
        {
        }

        /// <summary>
        /// Construct the TaskDriver.
        /// </summary>
        /// <param name="task">The task to execute</param>
        /// <param name="cancellationToken">Cancellation token for this TaskDriver</param>
        internal TaskDriver(ITask task, CancellationToken cancellationToken)
            : base(task, cancellationToken)
        {
        }

        /// <summary>
        /// Construct the TaskDriver.
        /// </summary>
        /// <param name="task">The task to execute</param>
        /// <param name="progressDelegate">The progress delegate that will be called when progress handling is enabled in the task.
        /// Default is null, use this only for tasks with backward compatible progress implementations</param>
        internal TaskDriver(ITask task, Action<Progress> progressDelegate)
            : base(task, CancellationToken.None, progressDelegate, null)
        {
        }

        /// <summary>
        /// Construct the TaskDriver.
        /// </summary>
        /// <param name="task">The task to execute</param>
        /// <param name="progressWithItemsDelegate">The progress delegate that will be called with tasks in the item order.
        /// When progress handling is enabled in the task.
        /// Default is null.</param>
        internal TaskDriver(ITask task, ProgressWithItemsDelegate progressWithItemsDelegate)
            : base(task, CancellationToken.None, null, progressWithItemsDelegate)
        {
        }

        /// <summary>
        /// Construct the TaskDriver.
        /// </summary>
        /// <param name="task">The task to execute</param>
        /// <param name="cancellationToken">Cancellation token for this TaskDriver</param>
        /// <param name="progressDelegate">The progress delegate that will be called.
        /// When progress handling is enabled in the task.
        /// Default is null, use this only for tasks with backward compatible progress implementations</param>
        internal TaskDriver(ITask task, CancellationToken cancellationToken, Action<Progress> progressDelegate)
            : base(task, cancellationToken, progressDelegate, null)
        {
        }

        /// <summary>
        /// Construct the TaskDriver.
        /// </summary>
        /// <param name="task">The task to execute.</param>
        /// <param name="cancellationToken">Cancellation token for this TaskDriver.</param>
        /// <param name="progressWithItemsDelegate">The progress delegate that will be called. Default is null. When progress handling is enabled in the task.</param>
        internal TaskDriver(ITask task, CancellationToken cancellationToken, ProgressWithItemsDelegate progressWithItemsDelegate)
            : base(task, cancellationToken, null, progressWithItemsDelegate)
        {
        }
    }
}
