/*
 * Builds the tasks that drive diagnostic work on a node: byte layouts for memory requests,
 * security tasks with an optional fingerprint, and single-service tasks for input/output control
 * and link control. ModuleDownloadTask is a sequential set that runs one BlockDownloadTask per
 * software block and swaps in the next block as each one completes. After the last block it adds a
 * check task. Its progress is a weighted mix of bytes written and time spent checking, based on an
 * estimate that starts from the bus speed and is then measured. The other two sets run awake
 * detection for several nodes in parallel and request fault counts by status mask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.Common;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Commands.Fault;
using Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Statistics;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using LinkControl = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.LinkControl;
using InputOutputControlByIdentifier = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.InputOutputControlByIdentifier;

#pragma warning disable CS8632 // The annotation for nullable reference types should only be used in code within a '#nullable' annotations context.

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// Static helpers that lay out memory address and size bytes and pick which SecurityTask
    /// constructor to use.
    /// </summary>
    internal static class Helper
    {
        /// <summary>
        /// Address and size are each written as this many big-endian bytes.
        /// </summary>
        private const int AddressLength = 4;
        private const int SizeLength = 4;

        /// <summary>
        /// Layout is: an optional 0x45 byte, an optional memory identifier, the 4-byte address, the
        /// 4-byte size, then the data. For example, address 0x1000, size 0x20, both flags true and
        /// data null gives 45 id 00 00 10 00 00 00 00 20, which is 10 bytes.
        /// </summary>
        static internal byte[] AssembleAddressSizeData(byte memoryIdentifier, UInt32 address, UInt32 size, bool includeAddressSizeByte, bool includeIdentifier, byte[] data)
        {
            List<byte> bytes = new();

            if (includeAddressSizeByte)
            {
                bytes.Add(0x45);
            }

            if (includeIdentifier)
            {
                bytes.Add(memoryIdentifier);
            }

            BitConverterEx.AddBytesToListBigEndian(bytes, address, AddressLength);
            BitConverterEx.AddBytesToListBigEndian(bytes, size, SizeLength);

            // With null data the result is only the header bytes.
            if (data != null)
            {
                foreach (byte dataByte in data)
                {
                    bytes.Add(dataByte);
                }
            }

            return bytes.ToArray();
        }

        /// <summary>
        /// Same as the four-argument overload with the 0x45 byte included.
        /// </summary>
        static internal byte[] AssembleAddressAndSize(byte memoryIdentifier, UInt32 address, UInt32 size)
        {
            return AssembleAddressAndSize(memoryIdentifier, address, size, true);
        }

        /// <summary>
        /// Unlike AssembleAddressSizeData, the memory identifier is always written, so the result
        /// is 10 bytes, or 9 without the 0x45 byte.
        /// </summary>
        static internal byte[] AssembleAddressAndSize(byte memoryIdentifier, UInt32 address, UInt32 size, bool includeAddressSizeByte)
        {
            List<byte> bytes = new();

            if (includeAddressSizeByte)
            {
                bytes.Add(0x45);
            }
            bytes.Add(memoryIdentifier);
            BitConverterEx.AddBytesToListBigEndian(bytes, address, AddressLength);
            BitConverterEx.AddBytesToListBigEndian(bytes, size, SizeLength);

            return bytes.ToArray();
        }

        /// <summary>
        /// Always asks for the fingerprint to be written and passes the on-00-response flag
        /// through.
        /// </summary>
        static internal SecurityTask? CreateSecurityTask(IApplicationLayerProvider provider, UInt16 ta, ISecurityData? security, Fingerprint? fingerprint,
            IEnumerable<DataIdentifier> dids, Int32 priority, Boolean writeFingerPrintOn00Resp)
        {
            return CreateSecurityTask(provider, ta, security, fingerprint, dids, priority, true, writeFingerPrintOn00Resp);
        }

        /// <summary>
        /// Wraps the application layer and source address in a provider and never writes the
        /// fingerprint on a 00 response.
        /// </summary>
        static internal SecurityTask? CreateSecurityTask(IDiagnosticServices appLayer, UInt16 sa, UInt16 ta, ISecurityData? security, Fingerprint? fingerprint,
            IEnumerable<DataIdentifier> dids, Int32 priority, Boolean writeFingerPrint)
        {
            return CreateSecurityTask(new ApplicationLayerProvider(appLayer, sa), ta, security, fingerprint, dids, priority, writeFingerPrint, false);
        }

        /// <summary>
        /// With no fingerprint given, falls back to the global one and throws
        /// FingerprintMissingException if that is null too.
        /// </summary>
        static internal SecurityTask? CreateSecurityTask(IApplicationLayerProvider provider, UInt16 ta, ISecurityData? security, Fingerprint? fingerprint,
            IEnumerable<DataIdentifier> dids, Int32 priority, Boolean writeFingerPrint, Boolean writeFingerPrintOn00Resp)
        {
            if (fingerprint == null)
            {
                if (Fingerprint.GetGlobalFingerprint() != null)
                {
                    fingerprint = Fingerprint.GetGlobalFingerprint();
                }
                else
                {
                    throw new FingerprintMissingException("A fingerprint must be provided ");
                }
            }

            // The chosen fingerprint object's DID list is replaced by the given DIDs, so DIDs from
            // any earlier use of the same object are lost.
            fingerprint!.Dids.Clear();

            SecurityTask? securityTask;

            foreach (DataIdentifier did in dids)
            {
                fingerprint.Dids.Add(did);
            }

            // The fingerprint-writing constructor is used only when at least one DID was given and
            // writing was requested; an empty DID list always gives a task without fingerprint
            // data.
            if (fingerprint.Dids.Count > 0 & writeFingerPrint)
            {
                securityTask = new SecurityTask(provider, ta, TAType.Physical, security, fingerprint, priority, writeFingerPrintOn00Resp);
            }
            else
            {
                securityTask = new SecurityTask(provider, ta, TAType.Physical, security, priority);
            }
            return securityTask;
        }
    }

    /// <summary>
    /// Sends one InputOutputControlByIdentifier request for a single DID and keeps the control
    /// status record from the matching confirm.
    /// </summary>
    internal class InputOutputControlTask : ServiceTask
    {
        protected byte[]? controlStatusRecord;
        protected byte[]? data;
        protected ControlAction controlAction;
        private UInt16 did;

        internal InputOutputControlTask(IDiagnosticServices appLayer, UInt16 sa, UInt16 ta, TAType taType, UInt16 did, ControlAction controlAction, byte[] inData, Int32 priority)
            : base(appLayer, appLayer.InputOutputControlByIdentifier, sa, ta, taType, priority)
        {
            this.controlAction = controlAction;
            this.did = did;

            // Only a short-term adjustment carries data; for any other action ControlState is sent
            // as null.
            if (this.controlAction == ControlAction.ShortTermAdjustment)
            {
                data = inData;
            }
        }

        /// <summary>
        /// A confirm of the wrong type concludes the task with an exception and returns false. A
        /// confirm for another DID throws a logged InvalidDidIoControlException. Otherwise the
        /// record is stored and the confirm is accepted.
        /// </summary>
        protected override bool HandleConfirm(BaseConfirmParams parameters)
        {
            if (parameters is not InputOutputControlByIdentifier.ConfirmParams iocbiConfirm)
            {
                // should not happen
                Conclude(new Exception("Should not occur."));
                return false;
            }

            if (iocbiConfirm.DataIdentifier != did)
            {
                throw log.Error(new InvalidDidIoControlException(did, iocbiConfirm.DataIdentifier));
            }

            controlStatusRecord = iocbiConfirm.ControlStatusRecord;
            return true;
        }

        protected override void ExecuteRequest()
        {
            InputOutputControlByIdentifier.RequestParams request = new();
            request.AddressInfo = new AI(sa, ta, taType);
            request.ControlState = data;
            request.DataIdentifier = did;
            // This cast relies on ControlAction and InputOutputControl sharing numeric values.
            request.InputOutputControlParameter = (InputOutputControl)controlAction;

            AppLayer.InputOutputControlByIdentifier.Request(request, BeforeSendingRequest);
        }

        /// <summary>
        /// Stays null until a confirm with the requested DID has been handled.
        /// </summary>
        internal byte[]? ControlStatusRecord
        {
            get
            {
                return controlStatusRecord;
            }
        }

        private static readonly BothLogs log = new(new DoubleLog(typeof(InputOutputControlTask)));
    }

    /// <summary>
    /// Sends a LinkControl request built once in the constructor. A second confirm is treated as a
    /// sign that more than one node answered.
    /// </summary>
    internal class LinkControlTask : ServiceTaskWithSubFunction
    {
        LinkControl.RequestParams request;
        /// <summary>
        /// Counts accepted confirms; only the first one is allowed.
        /// </summary>
        internal int confirmCounter;

        public LinkControlTask(IDiagnosticServices appLayer, AI ai, LinkControlType controlType, Int32 baudrate,
            bool suppressPositiveResponse, Int32 priority)
            : base(appLayer, appLayer.LinkControl, ai.SA, ai.TA, ai.TAType,
                suppressPositiveResponse, priority, (byte)controlType)
        {
            request = new LinkControl.RequestParams();
            request.AddressInfo = ai;
            request.BaudrateIdentifier = baudrate;
            request.LinkControlType = (byte)controlType;
            request.SuppressPositiveResponse = suppressPositiveResponse;
        }

        protected override void ExecuteRequest()
        {
            AppLayer.LinkControl.Request(request, BeforeSendingRequest);
        }

        private static readonly BothLogs log = new(new DoubleLog(typeof(LinkControlTask)));

        protected override bool HandleConfirm(BaseConfirmParams parameters)
        {
            // The first confirm raises the counter to 1 and is accepted. Any later confirm
            // concludes the task with a logged BusSpeedChangeException instead of counting.
            if (confirmCounter == 1)
            {
                Conclude(log.Error(new BusSpeedChangeException("Other nodes, besides the node being programmed, are found on the bus.\r\n" +
                        "Bus speed cannot be changed while having multiple nodes on the bus."
                    )));
                return false;
            }
            confirmCounter++;
            return true;
        }

        /// <summary>
        /// Returns false when the base handler rejects the event; otherwise the event is accepted.
        /// </summary>
        protected override bool HandleAppLayerEvent(Communication.Iso15765.ApplicationLayer.TimeoutInfo info)
        {
            if (!base.HandleAppLayerEvent(info))
            {
                return false;
            }

            if (suppressPositiveResponse && State == TaskState.Busy)
            {
                switch (info.TimeoutType)
                {
                    // For all errors below there will be no retransmission of request. 
                    case TimeoutType.MessageParameterOutOfRange:
                    case TimeoutType.RepeatedRequestOverflowed:
                        break;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Downloads a software module block by block, then verifies it, and reports progress in basis
    /// points from time estimates.
    /// </summary>
    internal class ModuleDownloadTask : SequentialTaskSet
    {
        /// <summary>
        /// Stays 0 until the first Execute reads the actual bus speed. While it is 0, measured
        /// rates are ignored, basis points are not recalculated, and BusSpeedkbps falls back to the
        /// target speed.
        /// </summary>
        private ulong busSpeedkbps;
        /// <summary>
        /// Starts as an estimate derived from the bus speed and is replaced by the measured rate
        /// once adaptation applies.
        /// </summary>
        private ulong byteTransferPerSecond;
        private DateTime writeStartTime;
        private uint writeTimeEstimateMs;
        /// <summary>
        /// Holds the first non-zero write estimate, so OriginalEstimatedTimeMs does not move when
        /// the estimate adapts.
        /// </summary>
        private uint writeTimeOriginalEstimateMs;
        private DateTime checkStartTime;
        private uint checkTimeEstimateMs;

        /// <summary>
        /// Progress from 0 to 10000; it only ever grows, through UpdateBasisPoints.
        /// </summary>
        private int basisPoints;

        // Provided in ctor...
        private IApplicationLayerProvider provider;
        private Tea2PlusNode node;
        private byte memoryIdentifier;
        private Software software;
        private readonly ModuleDownloadStatistics statistics;
        private Stopwatch stopwatch;
        /// <summary>
        /// The current block's task, replaced by InitDownload for every block.
        /// </summary>
        private BlockDownloadTask blockDownloadTask;
        private CheckDownloadOfModuleTask checkDownload;
        /// <summary>
        /// Set once the last block has completed; this switches progress from writing to checking.
        /// </summary>
        private bool isDownloadDone;

        // To keep track of status, progress etc.
        private ulong noOfBytesTransfered;
        private ulong noOfBytesInTransfer;

        // Provided in ctor...
        private ISoftwareProcessingTime validationTime;

        /// <summary>
        /// Static, so it affects every instance; when false, the initial bus-speed estimate is
        /// never replaced by measured rates.
        /// </summary>
        internal static bool UseEstimationAdaptation { get; set; } = true;

        internal ModuleDownloadTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusNode node, byte memoryIdentifier, ISoftware software, ISoftwareProcessingTime validationTime,
            Communication.Iso14229.ApplicationLayer.BaudrateIdentifier targetBusSpeed, int priority)
            : this(new ApplicationLayerProvider(appLayer, sa), node, memoryIdentifier, software, validationTime, targetBusSpeed, priority)
        {

        }

        private Measurement transferDataMeasurement = new Measurement(-1, -1, -1);
        private Communication.Iso14229.ApplicationLayer.BaudrateIdentifier targetBusSpeed;

        /// <summary>
        /// Positions the software on its first block and creates that block's task at once. The
        /// initial estimate uses the target bus speed, because busSpeedkbps is still 0.
        /// </summary>
        internal ModuleDownloadTask(IApplicationLayerProvider provider, Tea2PlusNode node, byte memoryIdentifier, ISoftware software, ISoftwareProcessingTime validationTime,
            Communication.Iso14229.ApplicationLayer.BaudrateIdentifier targetBusSpeed,
            int priority)
            : base(priority)
        {
            this.provider = provider;
            this.node = node;
            this.memoryIdentifier = memoryIdentifier;
            this.software = software as Software;
            this.validationTime = validationTime;
            this.targetBusSpeed = targetBusSpeed;

            statistics = new(this.software);

            this.software.MoveFirst();
            InitDownload();

            EstimateCheckTime();
            RefreshProgress();
        }

        internal ulong Size => (ulong)software.TotalSize;

        /// <summary>
        /// Completed blocks plus the current block's progress; once the download is done, the
        /// current block is no longer counted.
        /// </summary>
        internal ulong Transfered => noOfBytesTransfered + (isDownloadDone ? 0 : blockDownloadTask.Transfered);

        public override Progress GetProgress()
        {
            return new(GetPercentage());
        }

        /// <summary>
        /// Null until the whole task has completed.
        /// </summary>
        internal ModuleDownloadStatistics? Statistics =>
            State == TaskState.Completed ? statistics : null;

        private int GetPercentage()
        {
            return GetBasisPoints() / 100;
        }

        /// <summary>
        /// For example, with a write estimate of 8000 ms, a check estimate of 2000 ms and half the
        /// bytes sent: (5000*8000 + 0)/10000 = 4000. After 1000 ms of checking: (10000*8000 +
        /// 5000*2000)/10000 = 9000. Completion always reports 10000.
        /// </summary>
        internal int GetBasisPoints()
        {
            if (State == TaskState.Completed)
            {
                UpdateBasisPoints(10000);
                return basisPoints;
            }

            if (busSpeedkbps != 0)
            {
                ulong progressWriting = 10000;
                ulong progressChecking = 0;
                if (!isDownloadDone)
                {
                    if (Size > 0)
                    {
                        progressWriting = 10000 * Transfered / Size;
                    }
                }
                else
                {
                    if (checkTimeEstimateMs > 0)
                    {
                        // Checking progress is elapsed time against the estimate, capped at 10000
                        // if the check runs longer than estimated.
                        var temp = (ulong)(DateTime.Now - checkStartTime).TotalMilliseconds;
                        progressChecking = 10000 * temp / checkTimeEstimateMs;
                        if (progressChecking > 10000)
                        {
                            progressChecking = 10000;
                        }
                    }
                }

                if (EstimatedTimeMs > 0)
                {
                    int newBasisPoints = (int)((progressWriting * writeTimeEstimateMs
                                      +
                                      progressChecking * checkTimeEstimateMs) / EstimatedTimeMs);
                    UpdateBasisPoints(newBasisPoints);
                }
            }

            // As this is after we are failed and before we are completed. 
            if (basisPoints == 10000)
                UpdateBasisPoints(9999);

            return basisPoints;
        }

        /// <summary>
        /// Lower values are ignored, so progress never goes backwards when an adapted estimate
        /// grows.
        /// </summary>
        private void UpdateBasisPoints(int value)
        {
            if (value > basisPoints)
            {
                basisPoints = value;
            }
        }

        /// <summary>
        /// Without a validation time source, the check estimate stays 0 and checking adds no weight
        /// to progress.
        /// </summary>
        private void EstimateCheckTime()
        {
            if (validationTime != null)
            {
                checkTimeEstimateMs = (uint)validationTime.GetEstimate(software);
            }
        }

        public uint EstimatedTimeMs => writeTimeEstimateMs + checkTimeEstimateMs;

        public uint OriginalEstimatedTimeMs => writeTimeOriginalEstimateMs + checkTimeEstimateMs;

        /// <summary>
        /// Returns the measured speed once known. Before that it maps the target baud rate to
        /// kbit/s; any other baud rate throws ArgumentOutOfRangeException.
        /// </summary>
        private ulong BusSpeedkbps
        {
            get
            {
                if (busSpeedkbps == 0)
                {
                    switch (targetBusSpeed)
                    {
                        case Communication.Iso14229.ApplicationLayer.BaudrateIdentifier.CAN125000:
                            return 125;
                        case Communication.Iso14229.ApplicationLayer.BaudrateIdentifier.CAN250000:
                            return 250;
                        case Communication.Iso14229.ApplicationLayer.BaudrateIdentifier.CAN500000:
                            return 500;
                        case Communication.Iso14229.ApplicationLayer.BaudrateIdentifier.CAN1000000:
                            return 1000;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                return busSpeedkbps;
            }
        }

        /// <summary>
        /// Runs under the set's lock. It recomputes the write estimate from the current rate, which
        /// is measured if possible and otherwise derived from the bus speed.
        /// </summary>
        private void RefreshProgress()
        {
            lock (Lock)
            {
                RefreshBytesPerSecond();

                if (byteTransferPerSecond == 0)
                {
                    // ###!!! TRANSPORT PROTOCOL DEPENDING!
                    // Initial estimation
                    byteTransferPerSecond = 1000 // 1 second
                                            * BusSpeedkbps // kbit/s
                                            * 7 / 16; // TP (fast, 7 out of 16 byte payload in each frame)
                    byteTransferPerSecond /= 8;       // from kBits/s to kByte/s
                }

                writeTimeEstimateMs = (uint)(1000 // 1 second
                    * (ulong)software.TotalSize / byteTransferPerSecond); // milliseconds
                // A minimum of 1 ms keeps the write phase weighted even for an empty module.
                if (writeTimeEstimateMs == 0)
                    writeTimeEstimateMs = 1;

                // Only the first estimate is kept as the original.
                if (writeTimeOriginalEstimateMs == 0)
                {
                    writeTimeOriginalEstimateMs = writeTimeEstimateMs;
                }
            }
        }

        /// <summary>
        /// Measures the rate over all bytes sent since the write clock started. For example, 50000
        /// bytes in 2000 ms gives 25000 bytes/s. With no elapsed milliseconds or no bytes yet, the
        /// previous rate is kept.
        /// </summary>
        private void RefreshBytesPerSecond()
        {
            if (!UseEstimationAdaptation)
            {
                return;
            }

            // We have not got updated info from ECU about the transfer rate .
            if (busSpeedkbps == 0)
            {
                return;
            }

            // Actually we now also know which block size the ECU's want and perhaps we 
            // could estimate better, but how much better is not sure.
            TimeSpan spanWriteProgress = DateTime.Now - writeStartTime;
            ulong milliSeconds = (ulong)spanWriteProgress.TotalMilliseconds;

            ulong bytesTransfered = Transfered;

            if (milliSeconds > 0 && bytesTransfered > 0)
            {
                byteTransferPerSecond = (uint)(1000 * bytesTransfered / milliSeconds);
            }
        }

        /// <summary>
        /// Reports Idle in place of the base state when a block has completed but more blocks may
        /// follow, and when the download is done but no check task exists yet.
        /// </summary>
        public override TaskState State
        {
            get
            {
                if (blockDownloadTask.State == TaskState.Completed)
                {
                    if (isDownloadDone)
                    {
                        // As this is after we have checked the downloaded software, we are completed but we need to inform the outside this.
                        if (checkDownload is null)
                        {
                            return TaskState.Idle;
                        }
                    }
                    else
                    {
                        // As this is after we have downloaded one block and before we have completed, we are only idle but need to inform the outside that we are not.
                        return TaskState.Idle;
                    }
                }

                return base.State;
            }
        }

        /// <summary>
        /// Each call refreshes the estimate and then advances the block sequence before running the
        /// set's tasks. On the first call it also records the actual bus speed and starts the write
        /// clock.
        /// </summary>
        public override void Execute()
        {
            stopwatch ??= new(); // Start stopwatch the first time

            if (!isDownloadDone)
            {
                RefreshProgress();
                if (busSpeedkbps == 0)
                {
                    // From here on RefreshBytesPerSecond measures real throughput, and
                    // BusSpeedkbps returns this value instead of the target mapping.
                    busSpeedkbps = ServiceTask.GetCurrentBusSpeed(AppLayer);
                    writeStartTime = DateTime.Now;
                }

                if (blockDownloadTask.State == TaskState.Completed)
                {
                    // A block's bytes are added once, on the call that finds its task completed.
                    noOfBytesTransfered += noOfBytesInTransfer;
                    if (software.MoveNext())
                    {
                        InitDownload();
                    }
                    else
                    {
                        // The last block's statistics are added here, since no further
                        // InitDownload will do it.
                        UpdateStatistics();
                        isDownloadDone = true;
                        checkStartTime = DateTime.Now;
                        CreateCheckDownload();
                    }
                }
            }

            base.Execute();
        }

        /// <summary>
        /// Adds the previous block's statistics before replacing its task. It clears the task list
        /// so only the new block runs. The block is requested with its uncompressed size, while
        /// progress counts its Size.
        /// </summary>
        private void InitDownload()
        {
            UpdateStatistics();
            Tasks.Clear();
            blockDownloadTask = new BlockDownloadTask(provider, node.Id.PhysicalAddress, TAType.Physical, software.DataFormatIdentifier, memoryIdentifier,
                        software.StartAddress, (ulong)software.UncompressedSize, software.Read, Priority);
            Add(blockDownloadTask);
            noOfBytesInTransfer = (ulong)software.Size;
        }

        private void UpdateStatistics()
        {
            // Null only on the first call, from the constructor.
            if (blockDownloadTask != null)
            {
                statistics.Add(blockDownloadTask.Statistics);
            }
        }

        /// <summary>
        /// The checked range is inclusive, so a low address of 0x1000 and a high address of 0x1FFF
        /// gives 0x1000 bytes. A signature, when present, is passed together with the SaveSignature
        /// callback.
        /// </summary>
        private void CreateCheckDownload()
        {
            uint lowAddress = software.LowAddress;
            uint memSize = software.HighAddress - lowAddress + 1;
            byte[]? sign = software.Signature;
            if (sign != null)
            {
                checkDownload = new CheckDownloadOfModuleTask(provider, node.Id.PhysicalAddress, TAType.Physical, memoryIdentifier,
                      lowAddress, memSize, sign, software.SaveSignature, Priority, software.ComponentProgrammingTimeouts.MaximumSignatureCalculationMs.GetMaximum(software));
            }
            else
            {
                checkDownload = new CheckDownloadOfModuleTask(provider, node.Id.PhysicalAddress, TAType.Physical, memoryIdentifier,
                        lowAddress, memSize, Priority, software.ComponentProgrammingTimeouts.MaximumSignatureCalculationMs.GetMaximum(software));
            }
            Add(checkDownload);
            Tasks.Add(new Cliff<CheckDownloadOfModuleTask>(checkDownload, AfterCheckDownload));
        }

        /// <summary>
        /// Stores the total stopwatch ticks and the check task's statistics in the statistics
        /// object that Statistics exposes once completed.
        /// </summary>
        private void AfterCheckDownload(CheckDownloadOfModuleTask task)
        {
            statistics.TotalTicks = stopwatch.Ticks;
            statistics.CheckDownloadOfModule = task.Statistics;
        }

        private IDiagnosticServices AppLayer => provider.ApplicationLayer;
    }

    /// <summary>
    /// Runs one awake-detection task per node in parallel, each with a timeout derived from that
    /// node's programming package.
    /// </summary>
    internal class MultipleEcuAwakeDetectTask : ParallelTaskSet
    {
        internal MultipleEcuAwakeDetectTask(IDiagnosticServices appLayer, ushort sa, Int32 priority, Dictionary<INode, IProgrammingPackage> specifications) : base(priority)
        {
            failOnSingleFail = false;
            foreach (KeyValuePair<INode, IProgrammingPackage> spec in specifications)
            {
                // Any node that is not a Tea2PlusNode throws InvalidCastException here.
                Tea2PlusNode node = (Tea2PlusNode)spec.Key;
                long timeoutMs = SingleEcuAwakeDetectTask.GetEcuAwakeTimeout(spec.Value, node);
                SingleEcuAwakeDetectTask task = new(appLayer, sa, node.Id.PhysicalAddress, priority, timeoutMs);
                Add(task);
            }
        }

        /// <summary>
        /// Keyed by target address in hex with at least two digits; two tasks with the same address
        /// make ToDictionary throw ArgumentException.
        /// </summary>
        internal Dictionary<string, EcuAwakeStatistics> Statistics =>
             Tasks.Cast<SingleEcuAwakeDetectTask>().ToDictionary(task => task.TA.ToString("X2"), task => task.Statistics);

        /// <summary>
        /// Returns null rather than an empty list when no task has a restart exception.
        /// </summary>
        internal List<Exception?>? Exceptions
        {
            get
            {
                var exceptions = Tasks.Cast<SingleEcuAwakeDetectTask>().Where(t => t.EcuRestartException != null).Select(p => p.EcuRestartException).ToList();
                if (exceptions.Count == 0)
                {
                    return null;
                }

                return exceptions;
            }
        }
    }

    /// <summary>
    /// A sequential set holding one ReportNumberOfDtcByStatusMask request to the node's physical
    /// address, using the filter's status mask.
    /// </summary>
    internal class NodeFaultCountRequestTask : SequentialTaskSet
    {
        internal NodeFaultCountRequestTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusNodeId nodeId, DtcStatusByteMaskFilter filter, int priority) : base(priority)
        {
            CreateReportNumberOfDtcByStatusMask(appLayer, sa, nodeId, filter.DtcStatusByteMask);
        }

        private void CreateReportNumberOfDtcByStatusMask(IDiagnosticServices appLayer, ushort sa, Tea2PlusNodeId nodeId, DtcStatusByte statusMask)
        {

            ReportNumberOfDtcByStatusMask requestDtc = new ReportNumberOfDtcByStatusMask(appLayer, sa, nodeId.PhysicalAddress, TAType.Physical, statusMask, Priority);
            Add(requestDtc);
        }

        /// <summary>
        /// Appends to the caller's list without clearing it, one entry per node count from each
        /// ReportNumberOfDtcTask in the set.
        /// </summary>
        public void GetFaultCounts(IList<Tea2PlusFaultCount> faultCounts)
        {
            foreach (ITask task in this.Tasks)
            {
                if (task is ReportNumberOfDtcTask rndbsm)
                {
                    IList<ReportNumberOfDtcTask.Entry> tempCounts = new List<ReportNumberOfDtcTask.Entry>();
                    rndbsm.GetEntries(tempCounts);
                    foreach (ReportNumberOfDtcTask.Entry entry in tempCounts)
                    {
                        faultCounts.Add(new Tea2PlusFaultCount(entry.nodeId, entry.dtcCount));
                    }
                }
            }
        }

        /// <summary>
        /// Under the lock, it gathers the entries returned by each task's PopEntries. It returns
        /// null when none were returned, so an empty list is never reported.
        /// </summary>
        public override Object? PopProgressItems()
        {
            lock (Lock)
            {
                IList<Architecture.Commands.Fault.IFaultCount> newFaultCounts = new List<Architecture.Commands.Fault.IFaultCount>();
                foreach (ITask task in this.Tasks)
                {
                    if (task is ReportNumberOfDtcTask rndbsm)
                    {
                        IList<ReportNumberOfDtcTask.Entry>? tempCounts = rndbsm.PopEntries();
                        if (tempCounts != null)
                        {
                            foreach (ReportNumberOfDtcTask.Entry entry in tempCounts)
                            {
                                newFaultCounts.Add(new Tea2PlusFaultCount(entry.nodeId, entry.dtcCount));
                            }
                        }
                    }
                }
                if (newFaultCounts.Count > 0)
                {
                    return newFaultCounts;
                }
                return null;
            }
        }
    }
}
