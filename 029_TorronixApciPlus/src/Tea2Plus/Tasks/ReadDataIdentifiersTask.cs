/*
 * Reads a set of data identifiers from one ECU by splitting them into read-by-identifier requests,
 * running those in sequence and turning the responses into a DID-to-bytes dictionary plus a list
 * of errors. Callers register DIDs with their expected sizes. The constructor queues a Cliff that
 * runs CreateReadDidServiceTasks, which sorts the list, groups DIDs under a byte budget and a
 * per-request count limit, and adds one child task per group, optionally behind a Shield.
 * Completed children are parsed with DidResultParser against the shared identifier list, either
 * step by step through PopProgressItems under the set's lock or all at once in GetResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.ExceptionHelper;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    class ReadDataIdentifiersTask : SequentialTaskSet
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ReadDataIdentifiersTask)));

        /// <summary>
        /// Budget for one request's DIDs and their data; ExtractDidsForReadRequest starts from this
        /// value minus 3, which is 4092 bytes.
        /// </summary>
        private const int MaxDataSize = 4095;
        /// <summary>
        /// With the limit at 1, every request carries a single DID, whatever the byte budget would
        /// allow.
        /// </summary>
        private const int MaxNumberOfDidsInOneRequest = 1;

        private readonly IDiagnosticServices appLayer;
        private readonly ushort sa;
        private readonly ushort ta;
        private readonly TAType taType;
        private readonly bool abortOnError;
        private readonly TimingParameters? timingParameters;
        /// <summary>
        /// Holds the bare child tasks, which are used for progress, popping and results even when
        /// the set itself holds a Shield around them.
        /// </summary>
        private readonly PopableList<ReadDataByIdentifierTask> readDidTasks = new PopableList<ReadDataByIdentifierTask>();
        /// <summary>
        /// Unique by DID. It is sorted in place when the requests are built, and every
        /// DidResultParser reads it to learn each DID's size.
        /// </summary>
        private readonly List<DidItem> identifiers = new List<DidItem>();

        private bool abortOnAdapterError;

        public ReadDataIdentifiersTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType,
            int priority, bool abortOnError, bool abortOnAdapterError, TimingParameters? timingParameters = null) : base(priority)
        {
            // Functional addressing is refused here, before any field is set.
            if (taType == TAType.Functional) {
                throw log.Error(new InvalidOperationException("ReadDataIdentifierTask is not designed for Functional addressing."));
            }
            this.appLayer = appLayer;
            this.sa = sa;
            this.ta = ta;
            this.taType = taType;
            this.abortOnError = abortOnError;
            this.timingParameters = timingParameters;
            this.abortOnAdapterError = abortOnAdapterError;
            // The requests are built when the queued Cliff calls CreateReadDidServiceTasks, not
            // here, because at this point the identifier list is still empty.
            Add(new Cliff(this, CreateReadDidServiceTasks));
        }

        public void AddDataIdentifier(ushort did, int size)
        {
            var item = new DidItem(did, size);
            // DidItem equality uses only the DID, so adding the same DID again with another size
            // keeps the first size.
            if (!identifiers.Contains(item))
                identifiers.Add(item);
        }

        void CreateReadDidServiceTasks()
        {
            // Extraction relies on this order: descending size, with ties broken by ascending DID.
            // Example: sizes 10 (0x0200), 4 (0x0101) and 4 (0x0100) become 0x0200, 0x0100, 0x0101,
            // and with one DID per request this yields three requests in that order.
            SortDidsByDescendingSize(identifiers);
            // A copy is consumed, so identifiers stays whole for parsing and for the Dids
            // property.
            var didsToProcess = new List<DidItem>(identifiers);
            // Ends only if each pass removes at least one item. An identifier larger than 4092
            // bytes is never packed, so it is taken out here and read in a request of its own.
            while (didsToProcess.Count > 0)
            {
                var dids = ExtractDidsForReadRequest(didsToProcess).ToList();
                if (dids.Count == 0)
                {
                    dids.Add(didsToProcess[0].Did);
                    didsToProcess.RemoveAt(0);
                }
                AddReadTask(dids);
            }
        }

        void AddReadTask(IEnumerable<ushort> dids)
        {
            // Timing parameters, when given, go to every child, and each child also gets this
            // set's priority.
            var task = timingParameters.HasValue
                                    ? new ReadDataByIdentifierTask(appLayer, sa, ta, taType, dids, timingParameters.Value, Priority)
                                    : new ReadDataByIdentifierTask(appLayer, sa, ta, taType, dids, Priority);
            ShieldIfNeeded(task);
            readDidTasks.Add(task);

        }

        private void ShieldIfNeeded(ReadDataByIdentifierTask task)
        {
            // With abortOnError the task is added without a Shield, and no adapter check is
            // queued.
            if (abortOnError)
            {
                Add(task);
                return;
            }

            var shield = new Shield<ReadDataByIdentifierTask>(task);
            Add(shield);

            // The adapter check runs as its own Cliff step right after the shield, and only when
            // adapter errors should still abort.
            if (abortOnAdapterError)
            {
                Add(new Cliff<Shield<ReadDataByIdentifierTask>>(shield, UnshieldIfAdapterError));
            }
        }

        private void UnshieldIfAdapterError(Shield<ReadDataByIdentifierTask> shield)
        {
            // Acts only when the shield has finished but the task inside it has failed.
            if (shield.State != TaskState.Completed || shield.Shielded.State != TaskState.Failed)
                return;

            // The exception must be a CommunicationException wrapping an
            // Iso15765NetworkLayerException that wraps an Rp1210Exception; any other chain leaves
            // the shield in place.
            if (shield.Shielded.Exception is not CommunicationException communicationError)
                return;
            if (communicationError.InnerException is not Iso15765NetworkLayerException networkException)
                return;
            if (networkException.InnerException is not Rp1210Exception rp1210Exception)
                return;

            if (CriticalAdapterError(rp1210Exception))
            {
                shield.Unshield();
            }
        }

        private bool CriticalAdapterError(Rp1210Exception rp1210Exception)
        {
            // Returns false only for the three benign codes and the non-critical block; every
            // other code, including any not named here, counts as critical.
            switch(rp1210Exception.ErrorCode)
            {
                // No error, newer firmware available and missing vehicle power are not treated as
                // adapter failures.
                case (ErrorCodes.NO_ERROR):
                case (ErrorCodes.ERR_NEWER_FIRMWARE_EXIST):
                case (ErrorCodes.ERR_NEEDS_VEHIC_POWER):
                    return false;

                // ERROR CODES ALLOWED TO ABORT THE TASK - TREAT THEM AS FATAL WHEN THEY COME OUT OF AN RP1210 STACK
                case (ErrorCodes.ERR_DLL_NOT_INITIALIZED):
                case (ErrorCodes.ERR_INVALID_CLIENT_ID):
                case (ErrorCodes.ERR_FREE_MEMORY):
                case (ErrorCodes.ERR_NOT_ENOUGH_MEMORY):
                case (ErrorCodes.ERR_INVALID_DEVICE):
                case (ErrorCodes.ERR_INVALID_PROTOCOL):
                case (ErrorCodes.ERR_TX_QUEUE_CORRUPT):
                case (ErrorCodes.ERR_RX_QUEUE_CORRUPT):
                case (ErrorCodes.ERR_MESSAGE_TOO_LONG):
                case (ErrorCodes.ERR_COMMAND_NOT_SUPPORTED):
                case (ErrorCodes.ERR_INVALID_COMMAND):
                case (ErrorCodes.ERR_TXMESSAGE_STATUS):
                case (ErrorCodes.ERR_ADDRESS_CLAIM_FAILED):
                case (ErrorCodes.ERR_CANNOT_SET_PRIORITY):
                case (ErrorCodes.ERR_BUS_OFF):
                case (ErrorCodes.ERR_COULD_NOT_TX_ADDRESS_CLAIMED):
                case (ErrorCodes.ERR_ADDRESS_LOST):
                case (ErrorCodes.ERR_CODE_NOT_FOUND):
                case (ErrorCodes.ERR_BLOCK_NOT_ALLOWED):
                case (ErrorCodes.ERR_ADDRESS_NEVER_CLAIMED):
                case (ErrorCodes.ERR_WINDOW_HANDLE_REQUIRED):
                case (ErrorCodes.ERR_MAX_NOTIFY_EXCEEDED):
                case (ErrorCodes.ERR_MAX_FILTERS_EXCEEDED):
                case (ErrorCodes.ERR_INI_FILE_NOT_IN_WIN_DIR):
                case (ErrorCodes.ERR_INI_SECTION_NOT_FOUND):
                case (ErrorCodes.ERR_INI_KEY_NOT_FOUND):
                case (ErrorCodes.ERR_INVALID_KEY_STRING):
                case (ErrorCodes.ERR_DEVICE_NOT_SUPPORTED):
                case (ErrorCodes.ERR_INVALID_PORT_PARAM):
                case (ErrorCodes.ERR_COMMAND_TIMED_OUT):
                case (ErrorCodes.ERR_OS_NOT_SUPPORTED):
                case (ErrorCodes.ERR_CANNOT_SET_CAN_BAUDRATE):
                case (ErrorCodes.ERR_CANNOT_CLAIM_BROADCAST_ADDRESS):
                case (ErrorCodes.ERR_OUT_OF_ADDRESS_RESOURCES):
                case (ErrorCodes.ERR_ADDRESS_RELEASE_FAILED):
                case (ErrorCodes.ERR_DATA_LINK_CONFLICT):
                
                case (ErrorCodes.ERR_CAN_BAUD_SET_NONSTANDARD):
                case (ErrorCodes.ERR_J1708_BAUD_SET_NONSTANDARD):
                case (ErrorCodes.ERR_J1939_BAUD_SET_NONSTANDARD):
                case (ErrorCodes.ERR_ISO15765_BAUD_SET_NONSTANDARD):
                return true;

                //################################   ERROR CODES -ABORT=FALSE   ############################################//
                // THESE CODES ARE NON-CRITICAL - TREAT THEM AS DTC'S AND CONTINUE OPERATION IF ABORT=FALSE                   //
                //#########################################################################################################//

                case (ErrorCodes.ERR_CLIENT_ALREADY_CONNECTED):
                case (ErrorCodes.ERR_CLIENT_AREA_FULL):
                case (ErrorCodes.ERR_DEVICE_IN_USE):
                case (ErrorCodes.ERR_TX_QUEUE_FULL):
                case (ErrorCodes.ERR_RX_QUEUE_FULL):
                case (ErrorCodes.ERR_CONNECT_NOT_ALLOWED):
                case (ErrorCodes.ERR_CHANGE_MODE_FAILED):
                case (ErrorCodes.ERR_MULTIPLE_CLIENTS_CONNECTED):
                case (ErrorCodes.ERR_HARDWARE_STATUS_CHANGE):
                case (ErrorCodes.ERR_COMMAND_QUEUE_IS_FULL):
                case (ErrorCodes.ERR_MULTIPLE_CONNECTIONS_NOT_ALLOWED_NOW):
                case (ErrorCodes.ERR_CONNECTION_BUSY):
                case (ErrorCodes.ERR_ADAPTER_BUSY):
                case (ErrorCodes.ERR_COMMAND_DELAYED_REPLY):
                case (ErrorCodes.ERR_COMM_DEVICE_IN_USE):
                    return false;

                case (ErrorCodes.ERR_HARDWARE_NOT_RESPONDING):
                case (ErrorCodes.ERR_CLIENT_DISCONNECTED):
                case (ErrorCodes.ERR_MESSAGE_NOT_SENT):
                case (ErrorCodes.ERR_ADAPTER_NOT_RESPONDING):
                case (ErrorCodes.ERR_TRANSMISSION_ABORTED):
                case (ErrorCodes.ERR_NOT_SUPPORTED_YET):
                case (ErrorCodes.ERR_FAILURE):
                case (ErrorCodes.ERR_INVALID_PARAMETERS):
                case (ErrorCodes.ERR_COM_PORT_UNAVAILABLE):
                case (ErrorCodes.ERR_MODULE_INITIALIZATION_ERROR):
                case (ErrorCodes.ERR_INCOMPATIBLE_FIRMWARE):
                case (ErrorCodes.ERR_ISO9141_WRONG_KEYWORD):
                case (ErrorCodes.ERR_LOST_COMMUNICATION_WITH_ECU):
                case (ErrorCodes.ERR_INCOMPATIBLE_WLAN_DRIVER):
                case (ErrorCodes.ERR_CHECKSUM_ERROR):
                case (ErrorCodes.ERR_COMMAND_ABORTED):
                case (ErrorCodes.ERR_WRONG_KEY):
                case (ErrorCodes.ERR_WZC):
                case (ErrorCodes.ERR_WLAN):
                case (ErrorCodes.ERR_TCPIP):
                case (ErrorCodes.ERR_KEY_OFF):
                case (ErrorCodes.ERR_TCP_TIMEOUT):
                case (ErrorCodes.ERR_TCP_SETUP):
                case (ErrorCodes.ERR_PIN_SELECTION_ERROR):
                case (ErrorCodes.ERR_PIN_SELECTION_IN_USE_ERROR):
                case (ErrorCodes.ERR_PIN_SELECTION_FORMAT_ERROR):
                // Codes that are not listed fall through to here and count as critical.
                default:
                    return true;
            }
        }

        static IEnumerable<ushort> ExtractDidsForReadRequest(List<DidItem> didsToProcess)
        {
            // Example: a first DID of 100 bytes costs 102, which leaves 3990 of the starting 4092.
            int bytesLeft = MaxDataSize - 3;
            List<ushort> dids = new List<ushort>();
            // Stops when no DIDs remain, the budget is spent, the count limit is reached, or even
            // the smallest remaining DID no longer fits.
            while (IsAllowedToAddOneMoreDid(didsToProcess, bytesLeft, dids))
            {
                // In the descending list this picks the largest DID that still fits, and the loop
                // condition guarantees that one exists.
                DidItem item = GetFirstItemThatFits(didsToProcess, bytesLeft);               
                // Remove matches by DID, which is unique in the list.
                didsToProcess.Remove(item);
                dids.Add(item.Did);
                // calculate how much space is left for more data. Subtract space as: did data size + 2 bytes for the did itself
                bytesLeft -= (item.Size + 2);
            }
            return dids;
        }

        static bool IsAllowedToAddOneMoreDid(List<DidItem> didsToProcess, int bytesLeft, List<ushort> dids)
        {
            // Last() is the smallest item only because the list is sorted by descending size.
            return didsToProcess.Count > 0 && bytesLeft > 0 && dids.Count < MaxNumberOfDidsInOneRequest && didsToProcess.Last().Size <= bytesLeft;
        }

        static DidItem GetFirstItemThatFits(IEnumerable<DidItem> didsToProcess, int bytesLeft)
        {
            return didsToProcess.First(item => item.Size <= bytesLeft);
        }

        static void SortDidsByDescendingSize(List<DidItem> didItems)
        {
            // List.Sort uses DidItem.CompareTo, which orders by descending size and then by
            // ascending DID.
            didItems.Sort();
        }

        public override Progress GetProgress()
        {
            // A completed set reports 100 even if counting the tasks would give less.
            if (State == TaskState.Completed)
                return new Progress(100);

            var numberOfTasks = readDidTasks.Count();
            if (numberOfTasks == 0)
                return new Progress(0);

            // Integer percentage of finished requests, rounded down: 1 of 3 gives 33.
            return new Progress(CountNumberOfCompletedReadTasks() * 100 / numberOfTasks);
        }

        int CountNumberOfCompletedReadTasks()
        {
            return readDidTasks.Count(t => t.State == TaskState.Completed);
        }

        /// <summary>
        /// Each completed read task is reported once, because it is popped from the list. Parse
        /// errors are reported here with the results. Returns null when nothing new was parsed
        /// and no parse error occurred.
        /// </summary>
        public override object? PopProgressItems()
        {
            lock (Lock)
            {
                var ret = new ReadDataIdentifiersTaskResult();

                foreach (var task in PopCompletedUnpoppedTasks())
                {
                    // Each newly completed task is parsed against the full identifier list, so the
                    // sizes come from the registered items.
                    var resultParser = new DidResultParser(task, identifiers);
                    resultParser.Parse();
                    // TryAdd keeps the first value when a DID is already in the result.
                    AppendNewDids(resultParser.FoundDids, ret.Results);
                    if (resultParser.Exception != null)
                        ret.Errors.Add(resultParser.Exception!);
                }
                return ret.Results.Count > 0 || ret.Errors.Count > 0 ? ret : null;
            }
        }

        private static void AppendNewDids(Dictionary<ushort, byte[]> source, Dictionary<ushort, byte[]> target)
        {
            foreach (var kv in source)
                target.TryAdd(kv.Key, kv.Value);
        }

        IEnumerable<ReadDataByIdentifierTask> PopCompletedUnpoppedTasks()
        {
            return readDidTasks.Pop(t => t.State == TaskState.Completed);
        }

        internal ReadDataIdentifiersTaskResult GetResult()
        {
            var ret = new ReadDataIdentifiersTaskResult();
            // Failed requests have no data to parse, so each exception is tagged with all the DIDs
            // that request asked for.
            foreach (var task in FailedReadTasks)
            {
                DidExceptionHelper.AddContextData(task.Exception!, task.Dids);
                ret.Errors.Add(task.Exception!);
            }
            // Each completed request gets a new parser here, and its parse errors join the request
            // failures in Errors.
            foreach (var task in CompletedReadTasks)
            {
                var resultParser = new DidResultParser(task, identifiers);
                resultParser.Parse();
                AppendNewDids(resultParser.FoundDids, ret.Results);
                if (resultParser.Exception != null)
                    ret.Errors.Add(resultParser.Exception!);
            }
            return ret;
        }

        IEnumerable<ReadDataByIdentifierTask> CompletedReadTasks { get { return readDidTasks.Where(t => t.State == TaskState.Completed); } }
        IEnumerable<ReadDataByIdentifierTask> FailedReadTasks { get { return readDidTasks.Where(t => t.State == TaskState.Failed); } }

        public int NumberOfIdentifiers { get { return identifiers.Count; } }
        /// <summary>
        /// Built anew on each call. Once the requests are built it follows the sorted order; before
        /// that, the order in which DIDs were added.
        /// </summary>
        public ReadOnlyCollection<ushort> Dids { get { return identifiers.Select(didItem => didItem.Did).ToList().AsReadOnly(); } }

    }

    /// <summary>
    /// Pairs the DID-to-bytes results with the errors gathered from failed or unparsable requests.
    /// </summary>
    class ReadDataIdentifiersTaskResult : GenericResultsDictionaryWithErrors<ushort, byte[], Exception>
    {
        public ReadDataIdentifiersTaskResult(Dictionary<ushort, byte[]> results, IList<Exception> errors) : base(results, errors) { }
        public ReadDataIdentifiersTaskResult() { }
    }
}
