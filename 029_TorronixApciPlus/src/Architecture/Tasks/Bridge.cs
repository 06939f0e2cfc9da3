/*
 * Runs the supplied cross action once on the source and target tasks, with the source's priority,
 * then reports itself Completed.
 */
using System;

namespace Torronix.ApciPlus.Architecture.Tasks;

class Bridge<From, To>(From from, To to, Action<From, To> cross) : Task(from.Priority), IBridge
    where From : ITask
    where To : TaskBase
{
    private readonly From from = from;
    private readonly To to = to;
    private readonly Action<From, To> cross = cross;

    public override void Execute()
    {
        ProgressTracker?.Start();
        cross(from, to);
        Set(TaskState.Completed);
    }
}
