/*
 * Writes a set of memory ranges and their data records to one target as a sequence of child tasks,
 * retrying a write after an ECU reset when its negative response allows it. Ranges and records are
 * queued with AddRangeAndRecord, and the first Execute builds the sequence: flash ranges (memory
 * id 0x01) first, the others after. Each write is wrapped in a Shield whose predicate is
 * IsResetApplicable. A Cliff given EvaluateWriteTask follows it and can insert a reset and a retry
 * right after, so the task list grows while running. On the EEPM buffer path, flash writes are
 * added only after their buffer-managing task completes. Progress never goes backwards and counts
 * completed resets, and GetResult walks the final task list to report each range's outcome.
 */
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Entities.Memory;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class WriteMemoryRangesTask : SequentialTaskSet
    {
        private static readonly BothLogs log = new(new DoubleLog(typeof(WriteMemoryRangesTask)));

        private const byte FlashMemoryId = 0x01;

        private IDiagnosticServices appLayer;
        private ushort sa;
        private ushort ta;
        private bool isInitiated;
        private bool abortOnFirstFailure;
        /// <summary>
        /// Highest percentage handed out so far; GetProgress never reports less than this.
        /// </summary>
        private int reportedPercentage;
        private SessionType sessionType;
        private MemoryRanges ranges = new MemoryRanges();
        private DataRecords records = new DataRecords();
        /// <summary>
        /// Shared by every EepmBufferManagingTask this set creates, and used by UseEepmFix to check
        /// range sizes against its limit.
        /// </summary>
        private readonly EepmBuffer eepmBuffer = new EepmBuffer();
        /// <summary>
        /// Factory for the reset-and-restore tasks placed between writes, given a reset subfunction
        /// and the session type.
        /// </summary>
        private readonly CreateAndRestoreTaskDelegate CreateResetAndRestoreTask;

        public class WriteMemoryRangesResult
        {
            public WriteMemoryRangesResult(Tea2PlusMemoryRange range, Exception? error, TaskState state)
            {
                Range = range;
                Error = error;
                State = state;
            }

            public Tea2PlusMemoryRange Range { get; set; }

            public Exception? Error { get; set; }

            public TaskState State { get; set; }
        }

        internal WriteMemoryRangesTask(
            IDiagnosticServices appLayer,
            ushort sa,
            ushort ta,
            bool abortOnFirstFailure,
            int priority,
            SessionType sessionType,
            CreateAndRestoreTaskDelegate createAndRestore)
            : base(priority)
        {
            this.appLayer = appLayer;
            this.sa = sa;
            this.ta = ta;
            this.abortOnFirstFailure = abortOnFirstFailure;
            this.CreateResetAndRestoreTask = createAndRestore;
            this.sessionType = sessionType;
        }

        /// <summary>
        /// Both the range list and the record map are keyed by the range, so a later write task
        /// finds its data through records.Records[range].
        /// </summary>
        internal void AddRangeAndRecord(Tea2PlusMemoryRange memoryRange, byte[] dataRecord)
        {
            Check.NotNull.Require(log, memoryRange, nameof(memoryRange));
            Check.NotNull.Require(log, dataRecord, nameof(dataRecord));
            Check.Require(log, memoryRange.Size == dataRecord.Length, nameof(dataRecord), "dataRecord is {0} bytes, should be {1} bytes", dataRecord.Length, memoryRange.Size);

            ranges.Add(memoryRange);
            records.Add(memoryRange, dataRecord);
        }

        /// <summary>
        /// The first child that ShallStateBeReportedAsIs accepts gives the set's state; if there is
        /// none, the set is Completed.
        /// </summary>
        protected override TaskState EvaluateState()
        {
            if (!isInitiated)
            {
                return TaskState.Idle;
            }

            using (Lock.EnterScope())
            {
                foreach (ITask task in Tasks)
                {
                    TaskState state = task.State;
                    if (ShallStateBeReportedAsIs(state))
                    {
                        return state;
                    }
                }

                return TaskState.Completed;
            }
        }

        /// <summary>
        /// True for a child that is not completed and, unless failures abort the set, not failed;
        /// such a child blocks the rest of the sequence.
        /// </summary>
        private bool ShallStateBeReportedAsIs(TaskState state)
        {
            return
                (state != TaskState.Completed) && (abortOnFirstFailure || state != TaskState.Failed);
        }

        /// <summary>
        /// Returns the first blocking child only if it is idle, so one child runs at a time; a
        /// running first blocker yields null.
        /// </summary>
        protected override ITask? GetIdleTask()
        {
            using (Lock.EnterScope())
            {
                foreach (ITask task in Tasks)
                {
                    TaskState state = task.State;
                    if (ShallStateBeReportedAsIs(state))
                    {
                        if (state == TaskState.Idle)
                        {
                            ReportIfNewTask(task);
                            return task;
                        }

                        return null;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// OnNewTask fires once per child, even though GetIdleTask may hand the same child out
        /// several times.
        /// </summary>
        private void ReportIfNewTask(ITask task)
        {
            if (!ReferenceEquals(task, mostRecentIdleTask))
            {
                mostRecentIdleTask = task;
                OnNewTask(task);
            }
        }

        public override void Execute()
        {
            if (!isInitiated)
            {
                Initiate();
            }

            base.Execute();
        }

        public override Progress GetProgress()
        {
            if (!isInitiated)
            {
                return new Progress(0, new ParameterUpdateProgressDetails { EcuResets = 0 });
            }

            int noOfCompleted = GetNoOfCompleted();
            int noOfCompletedResets = GetNoOfCompletedResets();

            if (State == TaskState.Completed)
            {
                return new Progress(100, new ParameterUpdateProgressDetails { EcuResets = noOfCompletedResets });
            }

            // Tasks.Count grows as resets and retries are inserted, so the raw share can fall: 3
            // of 4 done gives 75, then two inserted tasks give 3 of 6 = 50, and
            // IncreaseOnlyPercentage still reports 75.
            return new Progress(IncreaseOnlyPercentage(noOfCompleted * 100 / Tasks.Count), new ParameterUpdateProgressDetails { EcuResets = noOfCompletedResets });
        }

        /// <summary>
        /// Resets come from completed ResetAndRestoreTask children plus the resets each EEPM buffer
        /// task counts itself.
        /// </summary>
        private int GetNoOfCompletedResets()
        {
            return Tasks.Count((t) => t.State == TaskState.Completed && t is ResetAndRestoreTask)
                + TasksOfType<EepmBufferManagingTask>().Sum(t => t.GetNoOfCompletedResets());
        }

        private int GetNoOfCompleted()
        {
            return Tasks.Count((t) => t.State == TaskState.Completed);
        }

        private int IncreaseOnlyPercentage(int percentage)
        {
            if (percentage > reportedPercentage)
            {
                reportedPercentage = percentage;
            }

            return reportedPercentage;
        }

        /// <summary>
        /// Flash ranges are added before all other ranges, so every flash write is sequenced ahead
        /// of the non-flash writes.
        /// </summary>
        internal void Initiate()
        {
            AddFlashRanges();
            AddNonFlashRanges();

            isInitiated = true;
        }

        private void AddFlashRanges()
        {
            IList<Tea2PlusMemoryRange> flashRanges = GetFlashRanges();

            if (UseEepmFix)
            {
                AddWriteMemoryTasksEepmFix(flashRanges);
            }
            else
            {
                AddWriteMemoryTasks(flashRanges);
            }
        }

        private void AddWriteMemoryTasks(IEnumerable<Tea2PlusMemoryRange> ranges)
        {
            foreach (Tea2PlusMemoryRange range in ranges)
            {
                AddGuardedWriteMemory(range);
            }
        }

        /// <summary>
        /// The smallest flash range goes first; the remaining flash ranges follow a key-off/on
        /// reset, which is added only when at least one other range exists.
        /// </summary>
        private void AddWriteMemoryTasksEepmFix(IEnumerable<Tea2PlusMemoryRange> flashRanges)
        {
            Tea2PlusMemoryRange firstRange = GetFirstRangeEepmFix();
            AddGuardedWriteMemoryTaskEepmFix(firstRange);

            // Ranges equal to the first one are left out, so it is not written twice.
            IEnumerable<Tea2PlusMemoryRange> restOfRanges = flashRanges.Where(r => !r.Equals(firstRange));
            if (restOfRanges.Any())
            {
                //Reset to swap between erase mode and program mode.
                Add(CreateResetAndRestoreTask(ECUResetSubfunction.KeyOffOnReset, sessionType));

                foreach (Tea2PlusMemoryRange range in restOfRanges)
                {
                    AddGuardedWriteMemoryTaskEepmFix(range);
                }
            }
        }

        /// <summary>
        /// The Cliff after the buffer task lets EvaluateEepmBufferManaging add the actual write
        /// only once buffering has completed.
        /// </summary>
        private void AddGuardedWriteMemoryTaskEepmFix(Tea2PlusMemoryRange range)
        {
            EepmBufferManagingTask task = new(eepmBuffer, range, CreateResetAndRestoreTask, Priority, sessionType);

            Add(task);
            Add(new Cliff<EepmBufferManagingTask>(task, EvaluateEepmBufferManaging));
        }

        /// <summary>
        /// Inserts the guarded write directly after this task's Cliff: the index starts at the
        /// Cliff's position, and the pre-increment places the Shield one further and its own Cliff
        /// after that. If the buffer task did not complete, no write is inserted for its range.
        /// </summary>
        private void EvaluateEepmBufferManaging(EepmBufferManagingTask eepmBufferTask)
        {
            if (eepmBufferTask.State == TaskState.Completed)
            {
                int index = Tasks.IndexOf(eepmBufferTask) + 1;
                foreach (ITask task in CreateGuardedWriteMemory(eepmBufferTask.Range))
                {
                    Insert(++index, task);
                }
            }
        }

        private void AddNonFlashRanges()
        {
            IList<Tea2PlusMemoryRange> nonFlashRanges = GetNonFlashRanges();
            AddWriteMemoryTasks(nonFlashRanges);
        }

        /// <summary>
        /// Ranges within a memory id come out in ascending order of their SortedList key; a missing
        /// flash group yields an empty list.
        /// </summary>
        private IList<Tea2PlusMemoryRange> GetFlashRanges()
        {
            return ranges.Ranges.TryGetValue(FlashMemoryId, out SortedList<uint, Tea2PlusMemoryRange>? flashRanges)
                ? flashRanges.Values
                : new List<Tea2PlusMemoryRange>();
        }

        /// <summary>
        /// Non-flash groups are concatenated in the dictionary's enumeration order.
        /// </summary>
        private IList<Tea2PlusMemoryRange> GetNonFlashRanges()
        {
            List<Tea2PlusMemoryRange> nonFlashRanges = new();
            foreach (KeyValuePair<byte, SortedList<uint, Tea2PlusMemoryRange>> rangeGroup in ranges.Ranges)
            {
                if (rangeGroup.Key != FlashMemoryId)
                {
                    nonFlashRanges.AddRange(rangeGroup.Value.Values);
                }
            }

            return nonFlashRanges;
        }

        /// <summary>
        /// A write is always paired with a Cliff, so EvaluateWriteTask sees its outcome and can
        /// schedule recovery.
        /// </summary>
        private IEnumerable<ITask> CreateGuardedWriteMemory(Tea2PlusMemoryRange range)
        {
            List<ITask> tasks = new();

            Shield<WriteMemoryByAddressTask> shield = CreateShieldedWriteMemory(range);
            tasks.Add(shield);

            Cliff<Shield<WriteMemoryByAddressTask>> cliff = new Cliff<Shield<WriteMemoryByAddressTask>>(shield, EvaluateWriteTask);
            tasks.Add(cliff);

            return tasks;
        }

        private Shield<WriteMemoryByAddressTask> CreateShieldedWriteMemory(Tea2PlusMemoryRange range)
        {
            return ShieldWriteMemoryTask(
                new WriteMemoryByAddressTask(
                    appLayer,
                    sa,
                    ta,
                    range,
                    records.Records[range],
                    Priority
                )
            );
        }

        private static Shield<WriteMemoryByAddressTask> ShieldWriteMemoryTask(WriteMemoryByAddressTask task)
        {
            return new Shield<WriteMemoryByAddressTask>(task, IsResetApplicable);
        }

        /// <summary>
        /// Only a failed write whose negative response allows a reset gets recovery. With the
        /// Shield at 4 and its Cliff at 5, the reset chosen by EvaluateResetType goes to 6 and a
        /// fresh copy of the write to 7. The copy is added without a Shield or Cliff, so a second
        /// failure gets no further reset or retry.
        /// </summary>
        private void EvaluateWriteTask(Shield<WriteMemoryByAddressTask> shield)
        {
            WriteMemoryByAddressTask shieldedTask = shield.Shielded;
            if (shieldedTask.State == TaskState.Failed && IsResetApplicable(shieldedTask))
            {
                // The cast holds because IsResetApplicable already required this exception type.
                Iso14229NegativeResponseException error = (Iso14229NegativeResponseException)shieldedTask.Exception!;
                int index = Tasks.IndexOf(shield) + 1;
                Insert(++index, CreateResetAndRestoreTask(EvaluateResetType(error), sessionType));
                Insert(++index, shieldedTask.CreateNew());
            }
        }

        private void AddGuardedWriteMemory(Tea2PlusMemoryRange range)
        {
            foreach (ITask task in CreateGuardedWriteMemory(range))
            {
                Add(task);
            }
        }

        /// <summary>
        /// The EEPM path is used only when the buffer is enabled, flash ranges exist, and no queued
        /// range of any memory id needs more buffer than its limit.
        /// </summary>
        private bool UseEepmFix
        {
            get
            {
                return EepmBuffer.Enabled
                    && ranges.Ranges.ContainsKey(FlashMemoryId)
                    && !AnyRangeExceedsEempBuffer(ranges);
            }
        }

        private bool AnyRangeExceedsEempBuffer(MemoryRanges memoryRanges)
        {
            foreach (SortedList<uint, Tea2PlusMemoryRange> memoryGroup in memoryRanges.Ranges.Values)
            {
                foreach (Tea2PlusMemoryRange range in memoryGroup.Values)
                {
                    if (eepmBuffer.CalculateBufferSize(range.Size) > eepmBuffer.Limit)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private Tea2PlusMemoryRange GetFirstRangeEepmFix()
        {
            return GetSmallestRange();
        }

        private Tea2PlusMemoryRange GetSmallestRange()
        {
            // Seeded with a size of uint.MaxValue, so any flash range smaller than that replaces
            // it; ranges.Ranges[FlashMemoryId] exists here because UseEepmFix checked for it.
            Tea2PlusMemoryRange smallestRange = new(FlashMemoryId, 0x00, 0x00000000, uint.MaxValue);
            foreach (KeyValuePair<uint, Tea2PlusMemoryRange> pair in ranges.Ranges[FlashMemoryId])
            {
                if (pair.Value.Size < smallestRange.Size)
                {
                    smallestRange = pair.Value;
                }
            }

            return smallestRange;
        }

        /// <summary>
        /// Only an Iso14229 negative response can lead to a reset; any other exception, or none,
        /// leaves the failure as it is.
        /// </summary>
        private static bool IsResetApplicable(WriteMemoryByAddressTask task)
        {
            if (task.Exception is Iso14229NegativeResponseException e)
            {
                return IsResetApplicable(e.Nrc, task.MemoryRange.MemoryAddress.MemoryIdentifier);
            }

            return false;
        }

        private static bool IsResetApplicable(byte nrc, byte memoryId)
        {
            // NRC 0x72 qualifies for any memory id, while ConditionsNotCorrect qualifies only for
            // memory id 0x01.
            return IsKeyOffOnResetApplicable(nrc) || IsHardResetApplicable(nrc, memoryId);
        }

        private static bool IsKeyOffOnResetApplicable(byte nrc)
        {
            return nrc == 0x72; // General programming failure
        }

        private static bool IsHardResetApplicable(byte nrc, byte memoryId)
        {
            return nrc == (byte)NegativeResponseCode.ConditionsNotCorrect && memoryId == 0x01; // Conditions not correct
        }

        /// <summary>
        /// Key-off/on for NRC 0x72, otherwise a hard reset, which after IsResetApplicable can only
        /// be the ConditionsNotCorrect case on memory id 0x01.
        /// </summary>
        private static ECUResetSubfunction EvaluateResetType(Iso14229NegativeResponseException error)
        {
            return IsKeyOffOnResetApplicable(error.Nrc) ? ECUResetSubfunction.KeyOffOnReset : ECUResetSubfunction.HardReset;
        }

        /// <summary>
        /// Walks the task list in order; each kind of task has its own rule for when it produces a
        /// result, and the completed reset count is returned alongside.
        /// </summary>
        public ResultWriteMemoryRangesResult GetResult()
        {
            List<WriteMemoryRangesResult> results = new();

            foreach (ITask task in Tasks)
            {
                if (task is Shield<WriteMemoryByAddressTask> writeTask)
                {
                    AddResult(writeTask, results);
                }
                else if (task is WriteMemoryByAddressTask wmTask)
                {
                    AddResult(wmTask, results);
                }
                else if (task is ResetAndRestoreTask rTask)
                {
                    AddResult(rTask, results);

                }
                else if (task is EepmBufferManagingTask emTask)
                {
                    AddResult(emTask, results);
                }
            }

            return new ResultWriteMemoryRangesResult(results, GetNoOfCompletedResets());
        }

        /// <summary>
        /// A shielded write is reported when the Shield failed or the write completed; a write that
        /// failed behind a completed Shield is held back, because a reset and retry follow it.
        /// </summary>
        private void AddResult(Shield<WriteMemoryByAddressTask> task, List<WriteMemoryRangesResult> results)
        {
            if (task.State == TaskState.Failed || task.Shielded.State == TaskState.Completed)
            {
                AddResult(task.Shielded, results);
            }
        }

        /// <summary>
        /// Also covers the retry copies, which have no Shield; they are reported once done, whether
        /// they completed or failed.
        /// </summary>
        private void AddResult(WriteMemoryByAddressTask task, List<WriteMemoryRangesResult> results)
        {
            if (task.IsDone())
            {
                results.Add(new WriteMemoryRangesResult(task.MemoryRange, task.Exception, task.State));
            }
        }

        private void AddResult(ResetAndRestoreTask task, List<WriteMemoryRangesResult> results)
        {
            if (task.State == TaskState.Failed)
            {
                AddPredecessorResult(task, results);
            }
        }

        /// <summary>
        /// A failed reset means the retry after it never ran, so the write failures it was meant to
        /// recover are reported here. The backward walk stops at the previous reset, which reports
        /// any failures before it.
        /// </summary>
        private void AddPredecessorResult(ResetAndRestoreTask task, List<WriteMemoryRangesResult> results)
        {
            int index = Tasks.IndexOf(task);
            while (--index >= 0)
            {
                ITask potential = Tasks[index];
                if (potential is ResetAndRestoreTask)
                {
                    /* Any other reset must report the related failure. */
                    break;
                }

                if (potential is Shield<WriteMemoryByAddressTask> t)
                {
                    AddResultIfRecoverableError(t, results);
                }
            }
        }

        private void AddResultIfRecoverableError(Shield<WriteMemoryByAddressTask> task, List<WriteMemoryRangesResult> results)
        {
            // A completed Shield with a failed inner write marks a failure the Shield let pass
            // because a reset was applicable.
            if (task.State == TaskState.Completed && task.Shielded.State == TaskState.Failed)
            {
                AddResult(task.Shielded, results);
            }
        }

        /// <summary>
        /// A failed buffer task is reported with its first exception; if it has none, nothing is
        /// added for its range.
        /// </summary>
        private void AddResult(EepmBufferManagingTask task, List<WriteMemoryRangesResult> results)
        {
            if (task.State == TaskState.Failed)
            {
                Exception? e = task.GetFirstException();
                if (e != null)
                {
                    results.Add(new WriteMemoryRangesResult(task.Range, e, task.State));
                }
            }
        }
    }
}
