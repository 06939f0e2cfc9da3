/*
 * Runs the EepM buffer evaluation for one memory range in sequence, followed by a Cliff step that
 * receives the evaluation and CheckResultOfEvaluation. When the evaluation asks for a
 * key-off-on-reset, a reset-and-restore task from the supplied factory is appended to this same
 * set. That task runs after the evaluation, in the session type given here.
 */
using System.Linq;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities.Memory;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class EepmBufferManagingTask : SequentialTaskSet
{
    private readonly CreateAndRestoreTaskDelegate CreateResetAndRestoreTask;
    private SessionType sessionType;

    internal EepmBufferManagingTask(EepmBuffer buffer, Tea2PlusMemoryRange range, CreateAndRestoreTaskDelegate createAndRestore, int priority, SessionType sessionType)
        : base(priority)
    {
        Range = range;
        CreateResetAndRestoreTask = createAndRestore;
        this.sessionType = sessionType;
        var evaluate = new EepmBufferEvaluationTask(buffer, range, priority);
        Add(evaluate);
        Add(new Cliff<EepmBufferEvaluationTask>(evaluate, CheckResultOfEvaluation));
    }

    /// <summary>
    /// Counts completed ResetAndRestoreTask entries among this set's tasks; the reset is counted
    /// only after it has finished.
    /// </summary>
    public int GetNoOfCompletedResets()
    {
        return Tasks.Count(t => t.State == TaskState.Completed && t is ResetAndRestoreTask);
    }

    public Tea2PlusMemoryRange Range { get; private set; }

    private void CheckResultOfEvaluation(EepmBufferEvaluationTask task)
    {
        if (task.DoKeyOffOnReset)
        {
            Add(CreateResetAndRestoreTask(ECUResetSubfunction.KeyOffOnReset, sessionType));
        }
    }
}
