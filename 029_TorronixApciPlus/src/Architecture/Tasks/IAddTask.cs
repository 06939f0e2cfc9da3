namespace Torronix.ApciPlus.Architecture.Tasks;

/// <summary>
/// Provides function for extending a task with additional tasks (children)
/// </summary>
internal interface IAddTask
{
    /// <summary>
    /// Appends a child task to this task.
    /// </summary>
    void Add(ITask task);    
}
