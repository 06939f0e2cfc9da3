/*
 * Builds the task sequences for flashing nodes over diagnostic services. PblApprovalTask reads a
 * bootloader seed, signs it through a caller-supplied delegate and writes the key back.
 * PreProgrammingStepTask and PostProgrammingStepTask set up the session before programming and
 * reset the nodes afterwards. PrefailedDtcsRequestTask reads DTC fault detection counters.
 * ProgrammingPhaseOneTask chains the pre, programming and post steps, restores the default bus
 * speed, reports progress in basis points and assembles the results. Each set queues its children
 * in its constructor, and Cliff entries at the start and end run callbacks that start a Stopwatch
 * and store its ticks in MeasuredTicks.
 */
using Torronix.ApciPlus.Architecture.Commands.NodeRequest;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Statistics;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks {

    /// <summary>
    /// Reads the seed DID, then a bridge passes the finished read task to SignSeed, which puts the
    /// signature into the write task. The key DID is then written with that signature.
    /// </summary>
    internal class PblApprovalTask : SequentialTaskSet {
        
        private static readonly BothLogs Log = new BothLogs(new DoubleLog(typeof(PblApprovalTask)));
        /// <summary>
        /// DID read to obtain the seed; its response record echoes these two bytes before the seed.
        /// </summary>
        private static ushort PblRequestSeedDid = 0x0102;
        /// <summary>
        /// DID written with the signed seed.
        /// </summary>
        private static ushort PblSendKeyDid = 0x0103;

        /// <summary>
        /// Caller-supplied signer; it may throw or return null, and SignSeed turns both outcomes
        /// into a failure of this task.
        /// </summary>
        private readonly NodeProgrammingTask.SignPblSeed signPblSeed;
        /// <summary>
        /// Null until the first Cliff runs StartTimer; UpdateTimer dereferences it, so StartTimer
        /// must run first.
        /// </summary>
        private Stopwatch? stopwatch;

        /// <summary>
        /// Only signatures of exactly 128 or 64 bytes are accepted; any other length fails the
        /// task.
        /// </summary>
        private const int RSASignatureLength = 128;
        private const int Ed25519SignatureLength = 64;

        /// <summary>
        /// Both requests go physically to the node's own address. The write task starts with null
        /// data because the key is not known until SignSeed runs between the read and the write.
        /// </summary>
        public PblApprovalTask(NodeProgrammingTask.SwdlAppLayerProvider provider, Tea2PlusNode node, NodeProgrammingTask.SignPblSeed signPblSeed, int priority) : base(priority) {
            ushort sa = node.Id.PhysicalAddress;
            this.signPblSeed = signPblSeed;

            var requestSeedTask = new ReadDataByIdentifierTask(provider, sa, TAType.Physical, new ushort[] { PblRequestSeedDid }, priority);
            var sendKeyTask = new WriteDataByIdentifierTask(provider, sa, TAType.Physical, false, PblSendKeyDid, null, priority);

            Add(new Cliff(this, StartTimer));
            Add(requestSeedTask);
            Add(new Background<Bridge<ReadDataByIdentifierTask, WriteDataByIdentifierTask>>(
                new Bridge<ReadDataByIdentifierTask, WriteDataByIdentifierTask>(requestSeedTask, sendKeyTask, SignSeed)
            ));
            Add(sendKeyTask);
            Add(new Cliff(this, UpdateTimer));
        }

        private void StartTimer()
        {
            stopwatch = new Stopwatch(Stopwatch.TimeUnit.Milliseconds);
        }

        private void UpdateTimer()
        {
            // Overwrites MeasuredTicks on each call. SignSeed calls it before and after signing,
            // and the final Cliff calls it again, so the value that remains is the time from
            // StartTimer to the end of the key write.
            MeasuredTicks = stopwatch!.Ticks;
        }

        /// <summary>
        /// Builds a new object from the current MeasuredTicks on every read, so despite the
        /// nullable type it never returns null.
        /// </summary>
        internal PblApprovalStatistics? Statistics => new PblApprovalStatistics(MeasuredTicks);

        /// <summary>
        /// Does nothing if the seed read is unfinished or failed; the write task's Data then stays
        /// null.
        /// </summary>
        private void SignSeed(ReadDataByIdentifierTask requestSeedTask, WriteDataByIdentifierTask sendKeyTask)
        {
            UpdateTimer();
            if (requestSeedTask.IsDone() && requestSeedTask.Exception == null) {
                // The first two bytes are the echoed DID, so a 130-byte record yields a 128-byte
                // seed.
                byte[] seed = requestSeedTask.SinglePositiveConfirm!.DataRecord.Skip(2).ToArray(); // skip didHi, didLo
                byte[]? sign = null;
                // Exceptions from the signer are wrapped in
                // GetKeyForPrimaryBootloaderApprovalException and set as this task's failure; the
                // early return leaves the key data unset.
                try {
                    sign = signPblSeed(seed);
                    // Logs a message for a null result too, but a null signature is still rejected
                    // just below.
                    string resultString = sign == null ? "N/A - the seed is null" : sign.Length + " bytes.";
                    Log.Debug("Signed PBL seed length: " + resultString);
                } catch (System.Exception ex) {
                    Set(Log.Error(new GetKeyForPrimaryBootloaderApprovalException(ex)));
                    return;
                }

                if (sign == null) {
                    Set(Log.Error(new NullReferenceException("Signed seed is null.")));
                    return;
                }

                // For example, a 256-byte signature matches neither accepted length and fails the
                // task here.
                if (sign.Length != RSASignatureLength && sign.Length != Ed25519SignatureLength)
                {
                    Set(Log.Error(new InvalidOperationException($"Incorrect signed seed length {sign.Length} bytes.")));
                    return;
                }

                sendKeyTask.Data = sign;
            }
            UpdateTimer();
        }
    }

    /// <summary>
    /// Resets the nodes after programming by one of three paths and times the whole step.
    /// </summary>
    internal class PostProgrammingStepTask : SequentialTaskSet {
        
        private readonly SwdlResetAndDetectTask? swdlResetAndDetectTask;
        private readonly DefaultBusSpeedTask? defaultBusSpeedTask;
        private Stopwatch? stopwatch;
        
        internal PostProgrammingStepTask(IDiagnosticServices appLayer, ushort sa, bool continueOnError, BaudrateIdentifier defaultBaudrate, 
                Tea2PlusSoftwareDownload.Programming programming, Tea2PlusSoftwareDownload.PostProgramming? control, int priority, ProgrammingSpecification specification, ProgrammingManager programmingManager) : base(priority) {
            ServiceTask? ecuResetTask = null;
            Add(new Cliff(this, StartExecution));
            // Functional requests go to the broadcast address of the connection behind appLayer.
            ushort ta = ConnectionToAddress<BroadcastAddress>.Instance.Get(Tea2PlusContext.CommunicationBroker.GetConnection(appLayer));
            // Path one: a functional switch to the default session, wrapped in
            // DefaultBusSpeedTask, which is passed continueOnError and the default baud rate.
            if (control != null && control.TransitionService == Tea2PlusSoftwareDownload.PostProgramming.Service.DiagnosticSessionControl) {
                ecuResetTask = new DiagnosticSessionControlTask(appLayer, sa, ta, TAType.Functional, true, SessionType.DefaultSession, priority);
                defaultBusSpeedTask = new DefaultBusSpeedTask(ecuResetTask, continueOnError, defaultBaudrate, priority);
                Add(defaultBusSpeedTask);
            } else if (control?.UseIndividualResetAndAwakeDetection ?? true) {
                swdlResetAndDetectTask = new SwdlResetAndDetectTask(appLayer, continueOnError, sa, priority, specification, defaultBaudrate, programming, programmingManager);
                Add(swdlResetAndDetectTask);
            } else {
                // Path three: a functional ECU reset with sub-function 0x01; this branch passes
                // false for continueOnError to DefaultBusSpeedTask no matter what the caller set.
                ecuResetTask = new EcuResetTask(appLayer, sa, ta, TAType.Functional, true, (byte)0x01, priority);
                defaultBusSpeedTask = new DefaultBusSpeedTask(ecuResetTask, false, defaultBaudrate, priority);
                Add(defaultBusSpeedTask);
            }

            Add(new Cliff(this, EndExecution));
        }

        /// <summary>
        /// With the reset-and-detect path, returns that task's exceptions. Otherwise
        /// defaultBusSpeedTask is set, because one of the other two branches ran, and it yields its
        /// single exception only when that task failed.
        /// </summary>
        public IEnumerable<System.Exception> PostProgrammingErrors {
            get {
                if (swdlResetAndDetectTask != null) {
                    return swdlResetAndDetectTask.Exceptions;
                }

                if (defaultBusSpeedTask!.State == TaskState.Failed) {
                    return new List<System.Exception> { defaultBusSpeedTask.Exception! };
                }
                
                return new List<System.Exception>();
            }
        }

        /// <summary>
        /// Null when no TimeMonitor is attached or it is off. Reset, awake and session statistics
        /// are included only on the reset-and-detect path.
        /// </summary>
        internal PostProgrammingStepStatistics? Statistics {
            get {
                if (TimeMonitor != null && TimeMonitor.IsOn) {
                    if (swdlResetAndDetectTask != null) {
                        return new PostProgrammingStepStatistics(
                            this.MeasuredTicks,
                            swdlResetAndDetectTask.EcuResetStatistics,
                            swdlResetAndDetectTask.EcuAwakeStatistics,
                            swdlResetAndDetectTask.DiganosticSessionControlStatistics
                        );
                    }
                    return new PostProgrammingStepStatistics(this.MeasuredTicks);
                }
                return null;
            }
        }

        private void StartExecution()
        {
            stopwatch = new Stopwatch();
        }
        private void EndExecution()
        {
            MeasuredTicks = stopwatch!.Ticks;
        }

    }

    /// <summary>
    /// Wraps a single request for DTC fault detection counters, sent physically to the node's
    /// address.
    /// </summary>
    internal class PrefailedDtcsRequestTask : SequentialTaskSet
    {
        private readonly Tea2PlusNodeId nodeId;
        private readonly RequestDtcFaultDetectionCounterTask requestDtcFaultDetectionCounterTask;

        public PrefailedDtcsRequestTask(IDiagnosticServices appLayer, ushort sa, Tea2PlusNodeId nodeId, int priority)
            :base(priority)
        {
            this.nodeId = nodeId;
            this.requestDtcFaultDetectionCounterTask = new RequestDtcFaultDetectionCounterTask(appLayer, sa, nodeId.PhysicalAddress, TAType.Physical, priority);
            Add(requestDtcFaultDetectionCounterTask);
        }

        /// <summary>
        /// Rethrows the first child exception if the set failed and returns null while it is still
        /// running. Only a completed set gives a result that pairs the node id with the returned
        /// counter record.
        /// </summary>
        public Tea2Plus.Results.PrefailedDtcsResults? GetResult() {
            if (State == TaskState.Failed) {
                System.Exception ex = GetFirstException();
                AssertNotNull(ex);
                throw ex;
            }
            if (State != TaskState.Completed) {
                return null;
            }

            return new Tea2Plus.Results.PrefailedDtcsResults(nodeId, requestDtcFaultDetectionCounterTask.Result.DTCFaultDetectionCounterRecord);
        }
    }

    /// <summary>
    /// Moves the nodes into the extended session and silences DTC setting and normal and network
    /// management transmission. It then switches the bus speed if the requested programming speed
    /// differs from the current one.
    /// </summary>
    internal class PreProgrammingStepTask : SequentialTaskSet {
        
        private IDiagnosticServices appLayer;
        private Stopwatch? stopwatch;

        public PreProgrammingStepTask(Tea2PlusSoftwareDownloadRequest req, AI ai, ISequenceControl sequenceControl, 
            Tea2PlusSoftwareDownload.PreProgramming? control, bool changeBaudrateForbidden) : base(req.Priority) {
            // Must be assigned before ChangeBusSpeed below, because that method reads the current
            // bus speed through this field.
            this.appLayer = req.AppLayer;

            // Runs before any task is queued, so the constructor throws as soon as a speed change
            // would be needed while changeBaudrateForbidden is set.
            if (ChangeBusSpeed(sequenceControl.ProgrammingBusSpeed) && changeBaudrateForbidden) {
                throw new Error.BusSpeedChangeException("Bus speed cannot be changed when programming multiple nodes.");
            }

            Add(new Cliff(this, StartExecution));
            // diagnostic session control task is always included
            var diagControlTask = new DiagnosticSessionControlTask(appLayer, ai.SA, ai.TA, ai.TAType, false, SessionType.ExtendedDiagnosticSession, req.Priority);
            // With ContinueDespiteError the task is wrapped in a Shield, and its failure is
            // reported through PreProgrammingErrors instead of stopping the sequence.
            if (sequenceControl.ContinueDespiteError) {
                Add(new Shield<DiagnosticSessionControlTask>(diagControlTask));
            } else {
                Add(diagControlTask);
            }
            // A null control includes both DTC setting and communication control.
            if (control == null || control.IncludeControlDtcSetting) {
                // ControlDTCSetting Off is used to stop all DTCs from being updated by the ECU.
                var controlDtcSettingTask = new ControlDTCSettingTask(appLayer, ai, false, DTCSettingType.Off, null, sequenceControl.ContinueDespiteError, req.Priority);
                if (sequenceControl.ContinueDespiteError) {
                    Add(new Shield<ControlDTCSettingTask>(controlDtcSettingTask));
                } else {
                    Add(controlDtcSettingTask);
                }
            }

            if (control == null || control.IncludeCommunicationControl) {
                // Keeps reception on but stops transmission of both normal and network management
                // messages.
                var communicationControlTask = new CommunicationControlTask(appLayer, ai, CommunicationControlSubFunction.enableRxAndDisableTx,
                    CommunicationTypeParameter.NormalCommunicationMessage | CommunicationTypeParameter.NetworkManagementCommunicationMessage,
                    false, sequenceControl.ContinueDespiteError, req.Priority);
                if (sequenceControl.ContinueDespiteError) {
                    Add(new Shield<CommunicationControlTask>(communicationControlTask));
                }
                else {
                    Add(communicationControlTask);
                }
            }
            // This sets new baudrate for SWDL
            AddChangeBusSpeedIfRequired(ai, sequenceControl.ProgrammingBusSpeed);
            Add(new Cliff(this, EndExecution));
        }

        private void StartExecution()
        {
            stopwatch = new Stopwatch();
        }
        private void EndExecution()
        {
            MeasuredTicks = stopwatch!.Ticks;
        }

        /// <summary>
        /// Returns true only for a specific speed that differs from the current one. DontCare
        /// returns early because Translate throws for it.
        /// </summary>
        private bool ChangeBusSpeed(ProgrammingBusSpeed programmingBusSpeed) {
            // Never change, dont need to worry
            if (programmingBusSpeed == ProgrammingBusSpeed.DontCare) {
                return false;
            }

            var presetIdentifier = Translate(programmingBusSpeed);
            var currentIdentifier = ServiceTask.GetCurrentBusSpeedIdentifier(appLayer);
            if (presetIdentifier != currentIdentifier) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Repeats the same comparison at construction time and queues a ChangeBusSpeedTask after
        /// communication control and before the closing Cliff.
        /// </summary>
        private void AddChangeBusSpeedIfRequired(AI ai, ProgrammingBusSpeed programmingBusSpeed) {
            // Never change, Dont need to worry
            if (programmingBusSpeed == ProgrammingBusSpeed.DontCare) {
                return;
            }

            var presetIdentifier = Translate(programmingBusSpeed);
            var currentIdentifier = ServiceTask.GetCurrentBusSpeedIdentifier(appLayer);
            if (presetIdentifier != currentIdentifier) {
                Add(new ChangeBusSpeedTask(appLayer, ai, presetIdentifier, Priority));
            }
        }

        /// <summary>
        /// Maps the three concrete speeds to CAN baud rate identifiers; DontCare and any other
        /// value throw.
        /// </summary>
        internal static BaudrateIdentifier Translate(ProgrammingBusSpeed baudrate) {
            switch (baudrate)
            {
                case ProgrammingBusSpeed.Baud250kbps:
                    {
                        return BaudrateIdentifier.CAN250000;
                    }
                case ProgrammingBusSpeed.Baud500kbps:
                    {
                        return BaudrateIdentifier.CAN500000;
                    }
                case ProgrammingBusSpeed.Baud1000kbps:
                    {
                        return BaudrateIdentifier.CAN1000000;
                    }
                case ProgrammingBusSpeed.DontCare:
                default:
                    {
                        throw new System.Exception("Invalid preferred baud rate");    
                    }
            }
        }

        /// <summary>
        /// Falls back to the first child exception when the base set has none of its own.
        /// </summary>
        public override System.Exception? Exception
        {
            get
            {
                return base.Exception ?? GetFirstException();
            }
        }
        
        internal PreProgrammingStepStatistics? Statistics {
            get {
                if (TimeMonitor != null && TimeMonitor.IsOn) {
                    return new PreProgrammingStepStatistics(MeasuredTicks);
                }
                return null;
            }
        }

        /// <summary>
        /// Collects the non-null exceptions of shielded children only, so it is empty when
        /// ContinueDespiteError was off.
        /// </summary>
        public IEnumerable<System.Exception> PreProgrammingErrors {
            get {
                return this.TasksOfType<IShield>().Select(s => s.Shielded.Exception).Where(s => s != null);
            }
        }

    }

    /// <summary>
    /// Runs one download phase: an optional pre step, the programming step fed with every package
    /// and an optional post step. It then restores the default bus speed and reports progress and
    /// results.
    /// </summary>
    internal class ProgrammingPhaseOneTask : SequentialTaskSet
    {

        private SoftwareDownloadPhase phase;
        internal PreProgrammingStepTask? preProgrammingStep;
        internal Tea2Plus.Tasks.ProgrammingStepTask programmingStep;
        internal PostProgrammingStepTask? postProgrammingStep;

        private DateTime preStartTime;
        private DateTime postStartTime;
        /// <summary>
        /// Captured once in the constructor; its P2Client drives the time-based progress of the pre
        /// and post steps.
        /// </summary>
        private TimingParameters timingParameters;
        private Stopwatch? stopwatch;
        private readonly IDiagnosticServices appLayer;
        private readonly Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.BaudrateIdentifier defaultBaudrate;
        private Tea2PlusSoftwareDownload.Programming? programming;

        private static BothLogs log = new BothLogs(new DoubleLog(typeof(ProgrammingPhaseOneTask)));

        internal ProgrammingPhaseOneTask(Tea2PlusSoftwareDownloadRequest req,
                ISequenceControl sequenceControl, ProgrammingSpecification programmingSpecification,
                SoftwareDownloadPhase phase) : base(req.Priority)
        {
            timingParameters = req.AppLayer.GetTiming();
            this.appLayer = req.AppLayer;
            this.phase = phase;
            Add(new Cliff(this, StartExecution));

            var includeModeOptions = new Tea2PlusSoftwareDownload.AdvancedSequenceControl(sequenceControl);

            IConnection connection = Tea2PlusContext.CommunicationBroker.GetConnection(appLayer);

            // If DoIP is requested for programming and neither a connection nor an adapter was
            // given, the current connection's adapter is used, provided it is a DoIP adapter that
            // supports the ISO 13400 network layer; otherwise the constructor throws.
            if (includeModeOptions.UseDoipForProgrammingStep && (includeModeOptions.Programming.Connection == null && includeModeOptions.Programming.DoipAdapter == null)) {
                if (connection.Adapter is not Torronix.ApciPlus.DoIP.IDoipAdapter doipAdapter ||
                    !doipAdapter.Protocols.Any(Torronix.ApciPlus.DoIP.Iso13400NetworkLayer.Protocol.Equals)) {
                    throw log.Error(new DoipNotSupportedByAdapterException(connection.Adapter));
                }
                includeModeOptions.Programming.DoipAdapter = doipAdapter;
            }

            var preProgrammingControl = includeModeOptions.PreProgramming;
          programming = includeModeOptions.Programming;
            var postProgrammingControl = includeModeOptions.PostProgramming;
            // Starts at the current speed and is replaced below only when a pre step is included
            // and it requests a specific speed.
            var programmingBaudrate = ServiceTask.GetCurrentBusSpeedIdentifier(this.appLayer);

            if (sequenceControl.IncludePreProgrammingStep) {
                var ai = new AI(req.Sa, ConnectionToAddress<BroadcastAddress>.Instance.Get(connection), TAType.Functional);
                // More than one package forbids a bus speed change in the pre step, which makes
                // its constructor throw if a change would be needed.
                var morePackages = programmingSpecification.Packages.Count > 1;
                preProgrammingStep = new PreProgrammingStepTask(req, ai, sequenceControl, preProgrammingControl, morePackages);
                Add(preProgrammingStep);
                if (sequenceControl.ProgrammingBusSpeed != ProgrammingBusSpeed.DontCare) {
                    switch (sequenceControl.ProgrammingBusSpeed)
                    {
                        case ProgrammingBusSpeed.Baud500kbps:
                            programmingBaudrate = BaudrateIdentifier.CAN500000;
                            break;
                        case ProgrammingBusSpeed.Baud250kbps:
                            programmingBaudrate = BaudrateIdentifier.CAN250000;
                            break;
                        case ProgrammingBusSpeed.Baud1000kbps:
                            programmingBaudrate = BaudrateIdentifier.CAN1000000;
                            break;
                        // Any other requested speed falls back to 250 kbps here, whereas
                        // PreProgrammingStepTask.Translate would throw for it.
                        default:
                            programmingBaudrate = BaudrateIdentifier.CAN250000;
                            break;
                    }
                }
            }

            var programmingManager = new ProgrammingManager();
            // The same ProgrammingManager is handed to the post step, so both steps share its
            // state.
            programmingStep = new ProgrammingStepTask(req, programmingBaudrate, sequenceControl, preProgrammingControl, programming,  programmingManager);
            Add(programmingStep);
            // Keys that are not Tea2PlusNode are passed on as null nodes, and security data that
            // is not ISecurityData as null.
            foreach(KeyValuePair<INode, IProgrammingPackage> packagePair in programmingSpecification.Packages) {
                var signedData = packagePair.Value.SecurityData as ISecurityData;
                Tea2PlusNode? node = packagePair.Key as Tea2PlusNode;
                Add(node, packagePair.Value, signedData);
            }

            // defaultBaudrate is read before any speed change has run. Without a post step it
            // keeps the enum's zero default, so EnsureDefaultBusSpeed never restores the speed.
            if (postProgrammingControl == null || postProgrammingControl.Include) {
                defaultBaudrate = ServiceTask.GetCurrentBusSpeedIdentifier(this.appLayer);
                postProgrammingStep = new PostProgrammingStepTask(appLayer, req.Sa, sequenceControl.ContinueDespiteError, defaultBaudrate, programming, postProgrammingControl, req.Priority, programmingSpecification, programmingManager);
                Add(postProgrammingStep);
            }

            // Records when the pre and post steps start, which time-based progress needs.
            NewTaskEvent += NewTask;
            
            Add(new Cliff(this, EndExecution));
        }

        private void StartExecution()
        {
            stopwatch = new Stopwatch();
        }

        /// <summary>
        /// If the speed still differs from the default, queues a bus speed change and another Cliff
        /// running this method, so the check repeats after the change. MeasuredTicks is recorded
        /// only once the speeds match.
        /// </summary>
        private void EndExecution()
        {
            EnsureDefaultBusSpeed(out bool isBusSpeedAlreadyAtDefault);
            if (isBusSpeedAlreadyAtDefault) {
                MeasuredTicks = stopwatch!.Ticks;
                return;
            }

            Add(new Cliff(this, EndExecution));
        }

        private void EnsureDefaultBusSpeed(out bool isBusSpeedAlreadyAtDefault) {
            isBusSpeedAlreadyAtDefault = true;

            var currentBaudrate = ServiceTask.GetCurrentBusSpeedIdentifier(appLayer);

            // For example, with a default of 250 kbps and programming at 500 kbps, a
            // connection-level change back to 250 kbps is queued.
            if (defaultBaudrate > 0 && currentBaudrate != defaultBaudrate) {
                IConnection connection = Tea2PlusContext.CommunicationBroker.GetConnection(appLayer);
                Add(new ChangeConnectionBusSpeedTask(connection, defaultBaudrate, Priority));
                isBusSpeedAlreadyAtDefault = false;
            }
        }

        /// <summary>
        /// Forwards the package to the programming step; it does not add a task to this set.
        /// </summary>
        internal void Add(Tea2PlusNode? node, IProgrammingPackage package, ISecurityData? securityData) {
            programmingStep.Add(node, package, securityData);
        }

        private void NewTask(ITask task)
        {
            if (task == preProgrammingStep)
            {
                preStartTime = DateTime.Now;
            }
            else if (task == postProgrammingStep) {
                postStartTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Reports progress out of 10000 basis points. Each included pre or post step takes 2500,
        /// and the programming step gets the rest. With both steps and programming at 4000 points,
        /// progress is 2500 + 5000 * 4000 / 10000 = 4500.
        /// </summary>
        public override Progress GetProgress()
        {
            int progress;
            int prePhaseSplit = 0;
            int postPhaseSplit = 0;
            int progPhaseSplit = 10000;
            if (preProgrammingStep != null)
            {
                prePhaseSplit = 2500;
            }
            if (postProgrammingStep != null)
            {
                postPhaseSplit = 2500;
            }
            progPhaseSplit -= prePhaseSplit;
            progPhaseSplit -= postPhaseSplit;
            SoftwareDownloadStep step;
            SoftwareDownloadStage stage;
            if (preProgrammingStep != null && preProgrammingStep.State != TaskState.Completed) {
                // A time-based estimate over three P2Client periods, scaled to a quarter, so it
                // peaks at 100 * 99 / 4 = 2475.
                progress = 100 * GetFunctionalProgress(preStartTime, 3) / 4;
                step = SoftwareDownloadStep.PreProgrammingStep;
                stage = new SoftwareDownloadStage(phase, step);
            }
            else if (programmingStep.State != TaskState.Completed) {
                progress = programmingStep.GetProgress().BasisPoints;
                progress = prePhaseSplit + progPhaseSplit * progress / 10000;
                step = SoftwareDownloadStep.ProgrammingStep;
                stage = new SoftwareDownloadStage(phase, step);
            } else if (postProgrammingStep != null && postProgrammingStep.State != TaskState.Completed) {
                // Starts at a fixed 7500, which matches where programming ends when a post step is
                // present, and adds at most 2475.
                progress = 7500 + 100 * GetFunctionalProgress(postStartTime, 1) / 4;
                step = SoftwareDownloadStep.PostProgrammingStep;
                stage = new SoftwareDownloadStage(phase, step);
            }
            else
            {
                // All steps are finished; the reported step is the last one that exists.
                progress = 10000;
                step = postProgrammingStep == null ? SoftwareDownloadStep.ProgrammingStep : SoftwareDownloadStep.PostProgrammingStep;
                stage = new SoftwareDownloadStage(phase, step);
            }
            stage.PhaseBasisPoints = progress;

            return new Progress(progress, true, stage);
        }

        /// <summary>
        /// Returns the percentage of the expected time (P2Client times noOfCalls, compared in
        /// milliseconds) that has elapsed, capped at 99. It returns 0 while the step has not
        /// started. With P2Client 50 and 3 calls, 75 ms elapsed gives 75 * 100 / 150 = 50.
        /// </summary>
        private int GetFunctionalProgress(DateTime startTime, int noOfCalls) {
            if (startTime.Equals(default(DateTime))) {
                return 0;
            }
            long function_time = timingParameters.P2Client * noOfCalls;
            TimeSpan time = DateTime.Now - startTime; 
            long time_ms = (long)(time.TotalMilliseconds);
            if (time_ms < function_time) {
                return (int)((100*time_ms)/function_time);
            }
            return 99;
        }

        public override object? PopProgressItems()
        {
            return programmingStep.PopProgressItems();
        }

        /// <summary>
        /// Returns null until the set is done and rethrows a failed pre step's exception. If
        /// programming failed, it calls EndExecution to record MeasuredTicks and returns results
        /// without post step data.
        /// </summary>
        internal Tea2Plus.Results.ProgrammingResults? GetResult() {
            if (!IsDone()) {
                return null;
            }
            PreProgrammingStepStatistics? preProgrammingStats = null;
            PreProgrammingResult? preProgrammingResult = null;
            if (preProgrammingStep != null) {
                preProgrammingStep.AssertDone();
                if (preProgrammingStep.State == TaskState.Failed) {
                    AssertNotNull(preProgrammingStep);
                    throw preProgrammingStep.Exception!;
                }

                preProgrammingStats = preProgrammingStep.Statistics;
                preProgrammingResult = new PreProgrammingResult(preProgrammingStep.PreProgrammingErrors);
            }

            NodableDictionary<SoftwareDownloadNodeResult> result = programmingStep.GetResult();
            if (programmingStep.State == TaskState.Failed) {
                this.EndExecution();
                return new Tea2Plus.Results.ProgrammingResults((IList<SoftwareDownloadNodeResult>)result, MeasuredTicks) {
                    PreProgrammingStepStatistics = preProgrammingStats,
                    PreProgrammingResult = preProgrammingResult,
                };
            } else {
                PostProgrammingStepStatistics? postProgrammingStats = null;
                PostProgrammingResult? postProgrammingResult = null;
                if (postProgrammingStep != null) {
                    postProgrammingStep.AssertDone();
                    postProgrammingStats = postProgrammingStep.Statistics;
                    postProgrammingResult = new PostProgrammingResult(postProgrammingStep.PostProgrammingErrors);
                }

                return new Tea2Plus.Results.ProgrammingResults((IList<SoftwareDownloadNodeResult>)result, MeasuredTicks) {
                    PreProgrammingStepStatistics = preProgrammingStats,
                    PreProgrammingResult = preProgrammingResult,
                    PostProgrammingStepStatistics = postProgrammingStats,
                    PostProgrammingResult = postProgrammingResult,
                };
            }
        }

        /// <summary>
        /// Releases the temporary programming connection before the base disposes the child tasks.
        /// </summary>
        public override void Dispose() {
            programming?.DisconnectTemporary();

            base.Dispose();
        }

        /// <summary>
        /// Returns 0 when there is no programming step.
        /// </summary>
        public uint EstimateTimeMs() {
           // Does not take into account parallel flashing estimation at the moment
           return programmingStep?.EstimateTimeMs() ?? 0;    
        }
    }
}
