namespace Torronix.ApciPlus.Architecture.Tasks;

    /// <summary>
    /// Interface visitor of the tasks
    /// </summary>
    internal interface IVisitor
    {
        /// <summary>
        /// Executes the specified task.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <returns></returns>
        bool Execute(ITask task);
    }
