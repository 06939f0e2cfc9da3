/*
 * Reads a set of memory ranges from a target over diagnostic services by turning each range into
 * its own read-by-address task and running those tasks in sequence. Ranges passed to AddRange are
 * split by size and stored per memory identifier in a MemoryRanges index that keeps them ordered
 * by address. If optimization is on, neighbouring ranges are merged just before the read tasks are
 * built by a callback that runs as the set's first child. The abortOnError flag decides whether a
 * failed read stops the whole set or is shielded and reported later, and abortOnAdapterError
 * removes that shield for critical adapter errors. Finished data is collected piece by piece
 * through PopProgressItems or all at once through GetResult.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.ExceptionHelper;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class ReadMemoryRangesTask : SequentialTaskSet
    {
        /// <summary>
        /// Size limit passed to Split in AddRange, so no single read task is built from a larger
        /// input range.
        /// </summary>
        public const uint MaxSize = 4094;
        IDiagnosticServices appLayer;
        ushort sa;
        ushort ta;
        bool abortOnError;
        bool OptimizeRanges;
        readonly TimingParameters? timingParameters;
        readonly PopableList<ReadMemoryByAddressTask> readMemoryTasks = new PopableList<ReadMemoryByAddressTask>();
        bool abortOnAdapterError;
        /// <summary>
        /// Declared here but never read by the merge logic, which only joins ranges that touch or
        /// overlap.
        /// </summary>
        const uint GAPTHRESHOLD = 0;
        /// <summary>
        /// Merged spans must be strictly smaller than this, so a merged range is at most 4094
        /// bytes, the same as MaxSize.
        /// </summary>
        const uint MAXRANGESIZE = 4095;
        /// <summary>
        /// Working index of ranges to read. MergeAdjacentMemoryRanges replaces it with a new
        /// instance on each merge pass.
        /// </summary>
        MemoryRanges ranges = new MemoryRanges();
        /// <summary>
        /// Ranges exactly as passed to AddRange, before splitting or merging.
        /// </summary>
        List<Tea2PlusMemoryRange> originalRanges = new List<Tea2PlusMemoryRange>();
        internal ReadMemoryRangesTask(IDiagnosticServices appLayer, ushort sa, ushort ta, int priority, bool abortOnError, bool abortOnAdapterError, bool optimizeRanges,
             TimingParameters? timingParameters = null)
            : base(priority)
        {
            this.appLayer = appLayer;
            this.sa = sa;
            this.ta = ta;
            this.abortOnError = abortOnError;
            this.abortOnAdapterError = abortOnAdapterError;
            this.OptimizeRanges = optimizeRanges;
            this.timingParameters = timingParameters;
            // Read tasks are not built here but by a callback registered as the first child task.
            // The ranges added through AddRange after construction must be in place before that
            // callback runs. GetProgress leaves this first child out of its count.
            Add(new Cliff(this, CreateReadMemoryServiceTasks));
        }

        /// <summary>
        /// Builds one read task per range, first by memory identifier and then by ascending
        /// address, so the tasks run in address order. Each task is also stored in unpopped, so
        /// PopProgressItems returns data in the same order.
        /// </summary>
        private void CreateReadMemoryServiceTasks()
        {
            if (OptimizeRanges)
                MergeAdjacentMemoryRanges();
            foreach (SortedList<uint, Tea2PlusMemoryRange> memoryRangesForInformationType in ranges.Ranges.Values)
            {
                foreach (Tea2PlusMemoryRange memoryRange in memoryRangesForInformationType.Values)
                {
                    ReadMemoryByAddressTask readMemoryTask = new ReadMemoryByAddressTask(appLayer, sa, ta, memoryRange, Priority, timingParameters);
                    if (!abortOnError)
                    {
                        // When abortOnError is false, the read is wrapped in a shield so that a
                        // failure does not fail the whole sequential set.
                        var shieldedReadMemoryTask = new Shield<ReadMemoryByAddressTask>(readMemoryTask) { Priority = Priority };
                        Add(shieldedReadMemoryTask);
                        // This check follows each shielded read, so the shield can be lifted for
                        // that one task when the adapter itself reports a critical error.
                        if (abortOnAdapterError)
                            Add(new Cliff<Shield<ReadMemoryByAddressTask>>(shieldedReadMemoryTask, UnshieldIfAdapterError));
                    }
                    else
                    {
                        Add(readMemoryTask);
                    }
                    readMemoryTasks.Add(readMemoryTask);
                    unpopped.Add(readMemoryTask);
                }
            }
        }

        /// <summary>
        /// Acts only when the shield finished and the read inside it failed. It then follows the
        /// exception chain from CommunicationException to Iso15765NetworkLayerException to
        /// Rp1210Exception. It calls Unshield only if all three levels match and the adapter error
        /// code is critical. All other failures stay shielded.
        /// </summary>
        private void UnshieldIfAdapterError(Shield<ReadMemoryByAddressTask> shield)
        {
            if (shield.State != TaskState.Completed || shield.Shielded.State != TaskState.Failed)
                return;
            if (shield.Shielded.Exception as CommunicationException is CommunicationException ce
                && ce.InnerException as Iso15765NetworkLayerException is Iso15765NetworkLayerException nle
                && nle.InnerException as Rp1210Exception is Rp1210Exception rp
                && CriticalAdapterError(rp))
                shield.Unshield();
        }

        /// <summary>
        /// Sorts adapter error codes into recoverable ones (false) and critical ones (true).
        /// Success, firmware and power notices count as not critical, and so do busy, queue-full
        /// and connection-conflict codes. Every code in the long list counts as critical, and so
        /// does any code not listed at all, through the default branch. For example,
        /// ERR_TX_QUEUE_FULL returns false, while an unknown code returns true.
        /// </summary>
        private static bool CriticalAdapterError(Rp1210Exception rp1210Exception)
        {
            switch (rp1210Exception.ErrorCode)
            {
                case ErrorCodes.NO_ERROR:
                case ErrorCodes.ERR_NEWER_FIRMWARE_EXIST:
                case ErrorCodes.ERR_NEEDS_VEHIC_POWER:
                    return false;
                case ErrorCodes.ERR_CLIENT_ALREADY_CONNECTED:
                case ErrorCodes.ERR_CLIENT_AREA_FULL:
                case ErrorCodes.ERR_DEVICE_IN_USE:
                case ErrorCodes.ERR_TX_QUEUE_FULL:
                case ErrorCodes.ERR_RX_QUEUE_FULL:
                case ErrorCodes.ERR_CONNECT_NOT_ALLOWED:
                case ErrorCodes.ERR_CHANGE_MODE_FAILED:
                case ErrorCodes.ERR_MULTIPLE_CLIENTS_CONNECTED:
                case ErrorCodes.ERR_HARDWARE_STATUS_CHANGE:
                case ErrorCodes.ERR_COMMAND_QUEUE_IS_FULL:
                case ErrorCodes.ERR_COMM_DEVICE_IN_USE:
                case ErrorCodes.ERR_MULTIPLE_CONNECTIONS_NOT_ALLOWED_NOW:
                case ErrorCodes.ERR_CONNECTION_BUSY:
                case ErrorCodes.ERR_ADAPTER_BUSY:
                case ErrorCodes.ERR_COMMAND_DELAYED_REPLY:
                    return false;
                case ErrorCodes.ERR_DLL_NOT_INITIALIZED:
                case ErrorCodes.ERR_INVALID_CLIENT_ID:
                case ErrorCodes.ERR_FREE_MEMORY:
                case ErrorCodes.ERR_NOT_ENOUGH_MEMORY:
                case ErrorCodes.ERR_INVALID_DEVICE:
                case ErrorCodes.ERR_INVALID_PROTOCOL:
                case ErrorCodes.ERR_TX_QUEUE_CORRUPT:
                case ErrorCodes.ERR_RX_QUEUE_CORRUPT:
                case ErrorCodes.ERR_MESSAGE_TOO_LONG:
                case ErrorCodes.ERR_COMMAND_NOT_SUPPORTED:
                case ErrorCodes.ERR_INVALID_COMMAND:
                case ErrorCodes.ERR_TXMESSAGE_STATUS:
                case ErrorCodes.ERR_ADDRESS_CLAIM_FAILED:
                case ErrorCodes.ERR_CANNOT_SET_PRIORITY:
                case ErrorCodes.ERR_BUS_OFF:
                case ErrorCodes.ERR_COULD_NOT_TX_ADDRESS_CLAIMED:
                case ErrorCodes.ERR_ADDRESS_LOST:
                case ErrorCodes.ERR_CODE_NOT_FOUND:
                case ErrorCodes.ERR_BLOCK_NOT_ALLOWED:
                case ErrorCodes.ERR_ADDRESS_NEVER_CLAIMED:
                case ErrorCodes.ERR_WINDOW_HANDLE_REQUIRED:
                case ErrorCodes.ERR_MAX_NOTIFY_EXCEEDED:
                case ErrorCodes.ERR_MAX_FILTERS_EXCEEDED:
                case ErrorCodes.ERR_INI_FILE_NOT_IN_WIN_DIR:
                case ErrorCodes.ERR_INI_SECTION_NOT_FOUND:
                case ErrorCodes.ERR_INI_KEY_NOT_FOUND:
                case ErrorCodes.ERR_INVALID_KEY_STRING:
                case ErrorCodes.ERR_DEVICE_NOT_SUPPORTED:
                case ErrorCodes.ERR_INVALID_PORT_PARAM:
                case ErrorCodes.ERR_COMMAND_TIMED_OUT:
                case ErrorCodes.ERR_OS_NOT_SUPPORTED:
                case ErrorCodes.ERR_CANNOT_SET_CAN_BAUDRATE:
                case ErrorCodes.ERR_CANNOT_CLAIM_BROADCAST_ADDRESS:
                case ErrorCodes.ERR_OUT_OF_ADDRESS_RESOURCES:
                case ErrorCodes.ERR_ADDRESS_RELEASE_FAILED:
                case ErrorCodes.ERR_DATA_LINK_CONFLICT:
                case ErrorCodes.ERR_CAN_BAUD_SET_NONSTANDARD:
                case ErrorCodes.ERR_J1708_BAUD_SET_NONSTANDARD:
                case ErrorCodes.ERR_J1939_BAUD_SET_NONSTANDARD:
                case ErrorCodes.ERR_ISO15765_BAUD_SET_NONSTANDARD:
                    return true;
                default:
                    break;
            }
            return true;
        }

        private ITask ShieldIfNeeded(ReadMemoryByAddressTask task)
        {
            // Returns the bare task when errors should abort the set, and otherwise a fresh shield
            // around it.
            return abortOnError ? task as ITask : new Shield<ReadMemoryByAddressTask>(task);
        }

        /// <summary>
        /// Builds the final result from the child tasks. It throws the first stored exception if
        /// the set failed while either abort flag is set.
        /// </summary>
        internal ReadMemoryRangesTaskResult GetResult()
        {
            ReadMemoryRangesTaskResult result = new ReadMemoryRangesTaskResult();
            if (State == TaskState.Failed)
            {
                if (abortOnError || abortOnAdapterError)
                {
                    var ex = GetFirstException();
                    if (ex != null)
                        throw ex;
                    // Thrown when the set is marked failed but no child exception was recorded.
                    throw new Exception($"{nameof(ReadMemoryRangesTask)}.{nameof(GetResult)}() called for state={State} but there is no exception.");
                }
            }
            // Errors are collected only from shielded reads, so this applies only when
            // abortOnError is false. Each failed inner read gets its description as Source and its
            // memory range as context data before it is listed.
            if (State == TaskState.Completed && !abortOnError)
            {
                foreach (Shield<ReadMemoryByAddressTask> shieldedReadMemoryTask in TasksOfType<Shield<ReadMemoryByAddressTask>>())
                {
                    if (shieldedReadMemoryTask.Shielded.Exception != null && shieldedReadMemoryTask.Shielded.State == TaskState.Failed)
                    {
                        shieldedReadMemoryTask.Shielded.Exception.Source = shieldedReadMemoryTask.Shielded.ToString();
                        MemoryRangeExceptionHelper.AddContextData(shieldedReadMemoryTask.Shielded.Exception, new List<Tea2PlusMemoryRange>(1)
                            { shieldedReadMemoryTask.Shielded.MemoryRange });
                        result.Errors.Add(shieldedReadMemoryTask.Shielded.Exception);
                    }
                }
            }
            if (!abortOnError)
            {
                // Shielded reads contribute data unless they failed. TryAdd keeps the first entry
                // when two tasks share an equal range.
                foreach (Shield<ReadMemoryByAddressTask> shieldedReadMemoryTask in TasksOfType<Shield<ReadMemoryByAddressTask>>())
                {
                    if (shieldedReadMemoryTask.Shielded.State != TaskState.Failed)
                        result.Results.TryAdd(shieldedReadMemoryTask.Shielded.MemoryRange, shieldedReadMemoryTask.Shielded.DataRecord);
                }
            }
            else
            {
                // With abortOnError set, the reads are direct children, and data is taken from
                // each of them without checking its state.
                foreach (ReadMemoryByAddressTask readMemoryTask in TasksOfType<ReadMemoryByAddressTask>())
                {
                    result.Results.TryAdd(readMemoryTask.MemoryRange, readMemoryTask.DataRecord);
                }
            }
            return result;
        }

        /// <summary>
        /// The unsplit range is kept in originalRanges, while only its pieces, split at MaxSize, go
        /// into the working index. Duplicate pieces follow the rules of MemoryRanges.Add.
        /// </summary>
        internal void AddRange(Tea2PlusMemoryRange memoryRange)
        {
            originalRanges.Add(memoryRange);
            foreach (Tea2PlusMemoryRange splittedRange in memoryRange.Split(MaxSize))
            {
                ranges.Add(splittedRange);
            }
        }

        public override Progress GetProgress()
        {
            if (State == TaskState.Completed)
                return new Progress(100);
            // A count of one or less means only the initial creation callback exists, so no reads
            // have been scheduled yet.
            if (this.Tasks.Count <= 1)
                return new Progress(0);
            // The creation callback runs first, so once anything has completed, one completed
            // entry is taken to be that callback and is subtracted. For example, with 5 children
            // (the callback plus 4 reads) and 3 completed, the result is 2 * 100 / 4 = 50.
            // Per-read adapter checks also count as children when abortOnAdapterError is set.
            var ready = this.Tasks.Count(task => task.State == TaskState.Completed);
            if (ready > 0)
                ready--;
            return new Progress(ready * 100 / (this.Tasks.Count - 1));
        }
        /// <summary>
        /// Read tasks whose data has not yet been handed out by PopProgressItems, kept in creation
        /// order.
        /// </summary>
        IList<ReadMemoryByAddressTask> unpopped = new List<ReadMemoryByAddressTask>();
        /// <summary>
        /// Returns data from reads finished since the last call, or null if there is none. The
        /// Errors list is created but always left empty.
        /// </summary>
        public override object PopProgressItems()
        {
            using (Lock.EnterScope())
            {
                var result = new ReadMemoryRangesTaskResult() { Results = new Dictionary<Tea2PlusMemoryRange, byte[]>(), Errors = new List<Exception>() };
                var toBeRemoved = new List<ReadMemoryByAddressTask>();
                foreach (var task in unpopped)
                {
                    // Stops at the first read that is not done, so data is returned in creation
                    // order even when a later task has already finished.
                    if (!TaskBase.IsDone(task.State))
                        break;
                    // Failed reads are passed over without adding data, and they stay in unpopped,
                    // so later calls scan past them again.
                    if (task.State == TaskState.Completed)
                    {
                        if (!result.Results.Keys.Contains(task.MemoryRange))
                            result.Results.Add(task.MemoryRange, task.DataRecord);
                        toBeRemoved.Add(task);
                    }
                }
                foreach (var task in toBeRemoved)
                    unpopped.Remove(task);
                if (result.Results.Count > 0)
                    return result;
                return null;
            }
        }

        /// <summary>
        /// Repeats passes until one pass merges nothing. Each pass walks each identifier's ranges
        /// in address order and pairs a range only with the next one, so four contiguous small
        /// ranges become two after the first pass and one after the second, and a third pass
        /// confirms no change.
        /// </summary>
        private void MergeAdjacentMemoryRanges()
        {
            var memoryRangesMerged = true;
            while (memoryRangesMerged)
            {
                memoryRangesMerged = false;
                MemoryRanges newRanges = new MemoryRanges();
                MemoryRanges unmergable = new MemoryRanges();
                foreach (var memoryRangesForInformationType in ranges.Ranges.Values)
                {
                    // After a merge, i is advanced one extra step so the consumed neighbour is not
                    // handled again. The last range of a list has no neighbour and is always
                    // carried over as unmergeable.
                    for (int i = 0; i < memoryRangesForInformationType.Values.Count; i++)
                    {
                        Tea2PlusMemoryRange? memoryRange = memoryRangesForInformationType.Values[i];
                        Tea2PlusMemoryRange? nextMemoryRange = null;
                        if (i < memoryRangesForInformationType.Values.Count - 1)
                            nextMemoryRange = memoryRangesForInformationType.Values[i + 1];
                        if (!nextMemoryRange.HasValue)
                            unmergable.Add(memoryRange.Value);
                        else if (memoryRange.Value.MemoryAddress.AreaId == nextMemoryRange.Value.MemoryAddress.AreaId
                            && CanBeMerged(memoryRange.Value, nextMemoryRange.Value))
                        {
                            newRanges.Add(memoryRange.Value.Merge(nextMemoryRange.Value));
                            memoryRangesMerged = true;
                            i++;
                        }
                        else
                            unmergable.Add(memoryRange.Value);
                    }
                }
                // Merged ranges and carried-over ranges are combined through MemoryRanges.Add, so
                // the index again stays sorted by address for the next pass.
                if (newRanges.Count > 0)
                {
                    newRanges.Add(unmergable);
                    ranges = newRanges;
                }
                else
                    ranges = unmergable;
            }
        }

        /// <summary>
        /// True when range1 ends at or after range2's start, so they touch or overlap, and the
        /// joined span is below MAXRANGESIZE. For example, 0x100 with size 0x10 and 0x110 with size
        /// 0x20 give 0x110 &gt;= 0x110 and a span of 0x130 - 0x100 = 0x30, so they merge.
        /// </summary>
        private bool CanBeMerged(Tea2PlusMemoryRange range1, Tea2PlusMemoryRange range2)
        {
            return (range1.MemoryAddress.Address + range1.Size >= range2.MemoryAddress.Address &&
                MAX(range1.MemoryAddress.Address + range1.Size, range2.MemoryAddress.Address + range2.Size) - range1.MemoryAddress.Address < MAXRANGESIZE);
        }

        private uint MAX(uint first, uint second)
        {
            return (first < second) ? second : first;
        }

        /// <summary>
        /// Counts ranges after splitting, and after merging once the read tasks have been built
        /// with optimization on.
        /// </summary>
        public int NumberOfRanges
        {
            get { return ranges.Count; }
        }
        public System.Collections.ObjectModel.ReadOnlyCollection<Tea2PlusMemoryRange> OriginalRanges
        {
            get { return originalRanges.AsReadOnly(); }
        }
    }
    /// <summary>
    /// Index of ranges keyed by memory identifier, with each identifier's ranges kept in a
    /// SortedList keyed by start address.
    /// </summary>
    class MemoryRanges
    {
        internal IDictionary<byte, SortedList<uint, Tea2PlusMemoryRange>> Ranges { get; } = new Dictionary<byte, SortedList<uint, Tea2PlusMemoryRange>>();

        /// <summary>
        /// When a range already exists at the same identifier and address, the larger one is kept,
        /// and an equal or smaller newcomer is dropped. A new address is added unless an equal
        /// range value is already in the list.
        /// </summary>
        internal void Add(Tea2PlusMemoryRange range)
        {
            SortedList<uint, Tea2PlusMemoryRange> memoryRangesForInformationType;
            if (Ranges.TryGetValue(range.MemoryAddress.MemoryIdentifier, out memoryRangesForInformationType))
            { }
            else
            {
                memoryRangesForInformationType = new SortedList<uint, Tea2PlusMemoryRange>();
                Ranges.Add(range.MemoryAddress.MemoryIdentifier, memoryRangesForInformationType);
            }

            Tea2PlusMemoryRange memoryRange;
            if (memoryRangesForInformationType.TryGetValue(range.MemoryAddress.Address, out memoryRange))
            {
                if (memoryRange.Size < range.Size)
                {
                    memoryRangesForInformationType.Remove(memoryRange.MemoryAddress.Address);
                    memoryRangesForInformationType.Add(range.MemoryAddress.Address, range);
                }
            }
            else if (!memoryRangesForInformationType.ContainsValue(range))
                memoryRangesForInformationType.Add(range.MemoryAddress.Address, range);
        }

        /// <summary>
        /// Merges another index into this one range by range, so the same duplicate rules apply.
        /// </summary>
        internal void Add(MemoryRanges range)
        {
            foreach (var memoryRangesForInformationType in range.Ranges)
            {
                foreach (var memoryRange in memoryRangesForInformationType.Value.Values)
                {
                    Add(memoryRange);
                }

            }
        }

        internal int Count
        {
            // Total number of ranges across all memory identifiers.
            get { return Ranges.Values.Sum(v => v.Count); }
        }
    }
    /// <summary>
    /// Result that maps each read range to its data bytes, together with a list of exceptions from
    /// reads that failed.
    /// </summary>
    internal class ReadMemoryRangesTaskResult : GenericResultsDictionaryWithErrors<Tea2PlusMemoryRange, byte[], Exception>
    {

        public ReadMemoryRangesTaskResult(Dictionary<Tea2PlusMemoryRange, byte[]> results, IList<Exception> errors) : base(results, errors)
        {
        }

        public ReadMemoryRangesTaskResult()
        {
        }
    }
}
