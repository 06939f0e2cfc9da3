using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.Tasks;

/// <summary>
/// Lifecycle of a task; Completed and Failed are both final.
/// </summary>
internal enum TaskState
{
    /// <summary>
    /// The task has not started
    /// </summary>
    Idle = 0x00,

    /// <summary>
    /// The task is started but has not finished
    /// </summary>
    Busy = 0x01,

    /// <summary>
    /// The task has completed succesfully
    /// </summary>
    Completed = 0x02,

    /// <summary>
    /// The task has failed abnormally
    /// </summary>
    Failed = 0x03,
};


/// <summary>
/// An interface that serves as a base class for polymorphic task
/// </summary>
internal interface ITask : IDisposable
{
    /// <summary>
    /// Runs the task; afterwards check State and Exception for the outcome.
    /// </summary>
    void Execute();
    TaskState State { get; }
    Progress GetProgress();
    /// <summary>
    /// Returns and clears the pending progress items; null when there are none.
    /// </summary>
    object? PopProgressItems();
    /// <summary>
    /// Set when the task ends in Failed.
    /// </summary>
    Exception? Exception { get; }
    TimeMonitor TimeMonitor { get; set; }
    /// <summary>
    /// Priority of the task; settable so it can be adjusted before execution.
    /// </summary>
    int Priority { get; set; }
    /// <summary>
    /// True once the task is Completed or Failed.
    /// </summary>
    bool IsDone();
    /// <summary>
    /// The nesting level indents child tasks in the text.
    /// </summary>
    string ToString(int nestingLevel);
    /// <summary>
    /// Called to wake a waiting executor, for example when the task becomes ready.
    /// </summary>
    System.Action WakeUpFcn { get; set; }
    /// <summary>
    /// Records a timing point for the time measurement.
    /// </summary>
    void Clock(int point);
    /// <summary>
    /// Records a measured duration between the start and end points.
    /// </summary>
    void Add(int duration, int start, int end);
    void Add(Measurement measurement);
}
