/*
 * Decides whether a memory range's parameter data fits in the EepM buffer. It computes the buffer
 * space needed for the range and compares it with the buffer's limit and its unused space. If the
 * data can never fit, the task fails. If it fits now, the space is appended to the buffer. If it
 * only fits once the buffer is emptied, DoKeyOffOnReset is set. The last two cases both end
 * Completed.
 */
using System;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Entities.Memory;
using BothLogs = Torronix.ApciPlus.Logging.BothLogs;
using DoubleLog = Torronix.ApciPlus.Logging.DoubleLog;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class EepmBufferEvaluationTask : Task
{
    private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(EepmBufferEvaluationTask)));

    private EepmBuffer buffer;
    private Tea2PlusMemoryRange range;
    private bool doKeyOffOnReset;

    public bool DoKeyOffOnReset
    {
        get { return doKeyOffOnReset; }
    }

    public EepmBufferEvaluationTask(EepmBuffer buffer, Tea2PlusMemoryRange range, int priority)
        : base(priority)
    {
        this.buffer = buffer;
        this.range = range;
    }

    public override void Execute()
    {
        var bufferSize = buffer.CalculateBufferSize(range.Size);
        // Example: with Limit 100 and Unused 30, a need of 120 fails here; a need of 20 is
        // appended; a need of 40 sets the reset flag.
        if (bufferSize > buffer.Limit)
        {
            SetBufferLimitError(bufferSize);
            return;
        }

        if (bufferSize <= buffer.Unused)
        {
            buffer.Append(bufferSize);
        }
        else
        {
            // No space is appended here; the reset step created from this flag is what deals with
            // the full buffer.
            doKeyOffOnReset = true;
        }

        Set(TaskState.Completed);
    }

    private void SetBufferLimitError(uint bufferSize)
    {
        // The required size reported is capped at the largest single write-memory data size.
        uint minBufferSizeNeeded = Math.Min(bufferSize, NodeParameterUpdateTask.WriteMemoryMaxDataSize);
        String errorInfo = String.Format("Parameter data does not fit in empty EepM buffer. Buffer size: {0}. Required buffer size: {1}.", buffer.Limit, minBufferSizeNeeded);
        Set(log.Error(new InvalidOperationException(errorInfo)));
    }
}
