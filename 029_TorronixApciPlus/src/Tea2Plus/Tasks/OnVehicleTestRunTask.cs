/*
 * Runs one on-vehicle diagnostic routine on a node as a sequence of subtasks that grows while it
 * executes. The constructor queues a switch to the extended session, optional security access, the
 * start routine request and a cliff. When the start finishes, the cliff callback checks the
 * response and appends either the return to the default session or, for asynchronous routines, a
 * pause, a shielded result request and a second cliff that handles a pending stop. Stop may run on
 * another thread and shares syncObject with the code that creates the result request. GetResult
 * and PopProgressItems then validate the routine status records against the test definition and
 * decode their output data.
 */
namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    using Logging;
    using Entities;
    using Checking;
    using Utilities;
    using TestExecutionStatus = Torronix.ApciPlus.Architecture.Results.TestExecutionStatus;
    using global::System.Linq;
    using global::System.Collections.Generic;
    using global::System.Threading;
    using Checking;
    using global::System;
    using Architecture.Results;
    using Architecture.ValueRecord;
    using Architecture.Entities;
    using Architecture.Tasks;
    using Architecture.ValueRecord;
    using Communication.Iso14229.ApplicationLayer;
    using global::Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
    using global::Torronix.ApciPlus.Tea2Plus.Entities;
    using global::Torronix.ApciPlus.Tea2Plus.ValueRecord;
    using global::Torronix.ApciPlus.Tea2Plus.Results;
    using global::Torronix.ApciPlus.Architecture.Security;
    using global::Torronix.ApciPlus.Utilities;
    using global::Torronix.ApciPlus.Error;
    using global::Torronix.ApciPlus.Architecture.Tasks;

    /// <summary>
    /// Because later subtasks are appended from cliff callbacks during execution, the full sequence
    /// is only known once the run has reached its last cliff.
    /// </summary>
    internal class OnVehicleTestRunTask : SequentialTaskSet
    {
        /// <summary>
        /// Diagnostic service layer, source address and test definition, passed unchanged into
        /// every routine, session and security subtask this class creates.
        /// </summary>
        private IDiagnosticServices appLayer;
        private ushort sa;
        private Tea2PlusOnVehicleTest test;
        private ISecuritySource securitySource;
        private Fingerprint fingerprint;
        /// <summary>
        /// Pause before the first result request and poll interval of the result request; also
        /// scaled by 1000 for the Sleeper.
        /// </summary>
        private const int AsyncPollIntervalMs = 100;
        private static readonly BothLogs Log = new BothLogs(new DoubleLog(typeof(OnVehicleTestRunTask)));

        private Tea2PlusNode node;
        /// <summary>
        /// Null until AddShieldedRequestRoutineResultTask runs; Stop checks it under syncObject to
        /// decide between stopping retries and zeroing the timeout.
        /// </summary>
        private RoutineControlTask? requestResultsTask;
        /// <summary>
        /// Starts at int.MaxValue and is read only when the result request is built, so a Stop that
        /// arrives earlier turns it into 0.
        /// </summary>
        private int asyncTimeoutMs = int.MaxValue;
        private bool isStopOrdered;
        /// <summary>
        /// Set the first time PopProgressItems reports the asynchronous start, so that report is
        /// produced at most once.
        /// </summary>
        private bool isPopped;

        /// <summary>
        /// Only created for secured tests; its result feeds every enter-security task through a
        /// bridge and the leave/enter handling of the result request.
        /// </summary>
        private SecurityDataTask? securityDataTask;

        private RoutineControlTask startRoutineTask;

        private readonly Lock syncObject = new Lock();

        /// <summary>
        /// Set when the start-routine cliff runs, and continueAfterStartRoutine is waited on right
        /// after it; because that event starts signaled, the wait only blocks if other code resets
        /// it first.
        /// </summary>
        internal ManualResetEvent startRoutineComplete = new ManualResetEvent(false);
        internal ManualResetEvent continueAfterStartRoutine = new ManualResetEvent(true);
        /// <summary>
        /// Set once the result request has been queued, still inside the syncObject scope.
        /// </summary>
        internal ManualResetEvent requestRoutineResultsAdded = new ManualResetEvent(false);

        /// <summary>
        /// The constructor builds only the fixed prefix of the run; everything after the start
        /// routine is decided in ContinueAfterStart from the start response.
        /// </summary>
        public OnVehicleTestRunTask(
            IDiagnosticServices appLayer,
            ushort sa,
            Tea2PlusNode node,
            Tea2PlusOnVehicleTest test,
            ISecuritySource securitySource,
            int priority,
            Fingerprint fingerprint)
            : base(priority)
        {
            this.appLayer = appLayer;
            this.sa = sa;
            this.test = test;
            this.securitySource = securitySource;
            this.fingerprint = fingerprint;
            this.node = node;

            AddGotoExtendedSessionTask();

            // The security data task and the enter task must come before the start routine so that
            // it runs inside the unlocked level.
            if (IsSecured)
            {
                AddSecurityDataTask(securitySource);

                AddEnterSecurityTask();
            }

            // Kept in a field because the cliff, PopProgressItems and GetResult all read this
            // specific task's response.
            this.startRoutineTask = AddStartRoutineTask();

            if (IsSecured)
            {
                AddLeaveSecurityTask();
            }

            // The cliff has to be the last item of the constructor sequence, because
            // ContinueAfterStart appends the remaining subtasks behind it.
            AddContinueAfterStartCliff();

            SetupProgress();
        }

        /// <summary>
        /// Auto-stop tests get a time-based tracker scaled from the binding's estimated time, for
        /// example 30 becomes 30000; manual-stop and synchronous tests get a binary tracker.
        /// </summary>
        private void SetupProgress()
        {
            if (IsAutoStop)
            {
                ProgressTracker = new TimeProgressTracker(test.Binding.EstimatedTime * 1000UL);
            }
            else
            {
                ProgressTracker = new BinaryProgressTracker();
            }
        }

        /// <summary>
        /// Builds a routine request for the test's RID and appends it to the sequence; returns the
        /// task so callers can keep a reference to it.
        /// </summary>
        private RoutineControlTask AddRoutineTask(RoutineControlType routineControlType, byte[]? inData)
        {
            RoutineControlTask task = CreateRoutineTask(routineControlType, inData);
            Add(task);
            return task;
        }

        private RoutineControlTask AddStartRoutineTask()
        {
            // The start request carries the test input encoded in the binding's byte order, or no
            // data when the test has no input.
            return AddRoutineTask(RoutineControlType.startRoutine, AlignInData());
        }

        private void AddRequestRoutineResultsTask()
        {
            AddRoutineTask(RoutineControlType.requestRoutineResults, null);
        }

        private void AddStopRoutineTask()
        {
            AddRoutineTask(RoutineControlType.stopRoutine, null);
        }

        private void AddContinueAfterStartCliff()
        {
            // When the sequence reaches this cliff, it invokes ContinueAfterStart with the start
            // task, so that callback sees the finished start response.
            Cliff<RoutineControlTask> cliff = new Cliff<RoutineControlTask>(startRoutineTask, ContinueAfterStart);
            Add(cliff);
        }

        /// <summary>
        /// Each call builds a fresh bridge from the single existing security data task, so a second
        /// enter (as in AddWaitForResultTasks) reuses the data fetched earlier instead of fetching
        /// it again.
        /// </summary>
        private void AddEnterSecurityTask()
        {
            CoordinatedSecurityControlTask enterSecurityTask = CreateSecurityTask(SecurityMode.Enter);

            Bridge<SecurityDataTask, CoordinatedSecurityControlTask> securityDataBridge =
                new Bridge<SecurityDataTask, CoordinatedSecurityControlTask>(
                    securityDataTask!, enterSecurityTask, TransferSecurityData);

            Add(securityDataBridge);

            Add(enterSecurityTask);
        }

        private void AddLeaveSecurityTask()
        {
            CoordinatedSecurityControlTask task = CreateSecurityTask(SecurityMode.Leave);
            Add(task);
        }

        /// <summary>
        /// Access level 0 means the routine needs no security access; a missing security source
        /// also disables every security step.
        /// </summary>
        private bool IsSecured
        {
            get
            {
                return (AccessLevel != 0 && securitySource != null);
            }
        }

        /// <summary>
        /// Physically addressed from sa to the node's physical address, for the binding's RID with
        /// this task's priority.
        /// </summary>
        private RoutineControlTask CreateRoutineTask(RoutineControlType routineControlType, byte[]? inData)
        {
            return new RoutineControlTask(
                appLayer,
                sa,
                TA,
                TAType.Physical,
                routineControlType,
                test.Binding.Rid,
                inData,
                Priority);
        }

        /// <summary>
        /// The input record is switched to the binding's endianness before its bytes are taken, so
        /// the request data matches the byte order the node expects.
        /// </summary>
        private byte[]? AlignInData()
        {
            byte[]? data = null;
            if (test.Input != null)
            {
                DataLayout dl = new DataLayout(test.Binding.IsBigEndian);
                ((Tea2PlusValueRecord)test.Input).ChangeDataLayout(dl);
                data = ((Tea2PlusValueRecord)test.Input).GetData(out dl);
            }
            return data;
        }

        private void AddSecurityDataTask(ISecuritySource securitySource)
        {
            securityDataTask = new SecurityDataTask(securitySource, node, Priority);
            Add(securityDataTask);
        }

        private byte AccessLevel
        { 
            get { return test.Binding.AccessLevel; } 
        }

        /// <summary>
        /// Enter and leave tasks differ only in mode; both use the binding's access level and the
        /// application data fingerprint DID.
        /// </summary>
        private CoordinatedSecurityControlTask CreateSecurityTask(SecurityMode securityMode)
        {
            return new CoordinatedSecurityControlTask(
                null, appLayer, sa, TA, TAType.Physical, false,
                AccessLevel, securityMode, fingerprint, FingerprintDids, Priority);
        }

        private void AddSessionControlTask(SessionType sessionType)
        {
            CoordinatedSessionControlTask task =
                new CoordinatedSessionControlTask(
                    this.appLayer, this.sa, TA, TAType.Physical, false, sessionType, this.Priority);
            this.Add(task);
        }

        private void AddGotoExtendedSessionTask()
        {
            AddSessionControlTask(SessionType.ExtendedDiagnosticSession);
        }

        private void AddGotoDefaultSessionTask()
        {
            AddSessionControlTask(SessionType.DefaultSession);
        }

        private ushort TA
        {
            get { return node.Id.PhysicalAddress; }
        }

        /// <summary>
        /// Progress comes from the base tracker chosen in SetupProgress and is reported in basis
        /// points.
        /// </summary>
        public override Progress GetProgress()
        {
            return new Progress((int)GetProgressBasisPoints(), true);
        }

        /// <summary>
        /// For asynchronous tests only: once the start routine is done, returns the start status
        /// and decoded start output a single time, and null on every other call.
        /// </summary>
        public override object? PopProgressItems()
        {
            lock (Lock)
            {
                try
                {
                    if (!isPopped
                        && test.ExecutionType == ExecutionType.Asynchronous
                        && startRoutineTask != null
                        && startRoutineTask.IsDone())
                    {
                        // Set before validation, so if validation throws below, the catch returns
                        // null and the start is never reported through this method.
                        isPopped = true;

                        // The start status record must be exactly 2 bytes plus the size of
                        // AsyncStartOutput, and its status byte must be an allowed one.
                        ValidateRoutineStatusRecord(startRoutineTask, test.AsyncStartOutput);

                        Tea2PlusValueRecord? progressValue = null;

                        if (test.AsyncStartOutput != null)
                        {
                            // Works on a clone so the test's template record stays empty for later
                            // runs; an empty OutData leaves the clone's default values.
                            progressValue = (Tea2PlusValueRecord)test.AsyncStartOutput.Clone();

                            DataLayout dataLayout = new DataLayout(test.Binding.IsBigEndian);

                            byte[] outData = startRoutineTask.OutData;
                            if (outData.Length != 0)
                            {
                                progressValue.SetData(outData, dataLayout);
                            }
                        }

                        // Byte 1 of the status record is the routine execution status, which
                        // ValidateRoutineStatusRecord has already checked.
                        return new AsyncStartResult((TestExecutionStatus)startRoutineTask.RoutineStatusRecord[1], progressValue);
                    }

                    return null; 
                }
                catch
                {
                    // Any failure while building the report, including a validation exception, is
                    // swallowed and reported as no progress item.
                    return null;
                }
            }
        }

        /// <summary>
        /// Bridge callback run after the security data task completes and before the enter task
        /// runs.
        /// </summary>
        private void TransferSecurityData(SecurityDataTask from, CoordinatedSecurityControlTask to)
        {
            to.SecurityData = GetSecurityData(from);
        }

        /// <summary>
        /// Looks up the node's MSW part number in the fetched data and then the test's access
        /// level; a missing part number or level is a fatal error.
        /// </summary>
        private ISecurityData GetSecurityData(SecurityDataTask task)
        {
            LevelSecurityData levelSecurityData;
            bool didGetLevelSecurityData = task.GetResult().TryGetValue(node.MswPartnumber, out levelSecurityData);
            if (!didGetLevelSecurityData || !levelSecurityData.Contains(AccessLevel))
            {
                throw Log.Fatal(new SecurityDataMissingException(
                    AccessOperation.OnVehicleTest, test.Binding.Rid, AccessLevel, node.MswPartnumber, node.Id));
            }
            return levelSecurityData[AccessLevel];
        }

        private void AddFinalTasks()
        {
            AddGotoDefaultSessionTask();
        }

        /// <summary>
        /// Runs when the start routine is done; whatever it appends runs next, because it is placed
        /// after the cliff.
        /// </summary>
        private void ContinueAfterStart(RoutineControlTask task)
        {
            startRoutineComplete.Set();
            continueAfterStartRoutine.WaitOne();

            byte[] routineStatusRecord = task.RoutineStatusRecord;

            // Only the 2-byte minimum is checked here; the exact length check against the expected
            // output happens later in GetResult or PopProgressItems.
            ValidateStartResultLength(task, routineStatusRecord);
            ValidateStartImplementationMethod(task);
            // A start that did not complete normally skips polling and goes straight back to the
            // default session; a normally completed synchronous start does the same.
            if (task.ExecutionStatus != TestExecutionStatus.CompletedNormally)
            {
                AddFinalTasks();
            }
            else if (task.ImplementationMethod == RoutineImplementationMethod.AsyncAutoStop || task.ImplementationMethod == RoutineImplementationMethod.AsyncManualStop)
            {
                AddWaitForResultTasks(task);
            }
            else
            {
                AddFinalTasks();
            }
        }

        /// <summary>
        /// Sequence appended: sleeper, optional enter security, shielded result request, optional
        /// leave security, then a cliff that decides on stopping.
        /// </summary>
        private void AddWaitForResultTasks(RoutineControlTask task)
        {
            AddSleeper();

            // Creating the result request and publishing requestResultsTask happen inside the same
            // scope as Stop, so Stop sees either no task (and zeroes the timeout before the task
            // is built) or the finished task.
            using (syncObject.EnterScope())
            {
                if (IsSecured)
                {
                    AddEnterSecurityTask();
                }

                AddShieldedRequestRoutineResultTask(task);

                requestRoutineResultsAdded.Set();

                if (IsSecured)
                {
                    // Lets the result request leave and re-enter security around busy-repeat
                    // responses while it polls, using the same level, security data and
                    // fingerprint.
                    EnableSecurityLeaveAndEnterForRequestRoutineResults();

                    AddLeaveSecurityTask();
                }

                AddContinueAutostopAfterRequestResults();
            }
        }

        private void AddSleeper()
        {
            // Add sleep before requesting result to avoid excessive busyRepeatRequests
            Add(new Sleeper((ulong)AsyncPollIntervalMs * 1000, Priority));
        }

        /// <summary>
        /// Null or fewer than 2 bytes is an error, because byte 1 is the execution status read
        /// later.
        /// </summary>
        private void ValidateStartResultLength(RoutineControlTask task, byte[]? result)
        {
            if (result == null)
            {
                RoutineControlType type = task.routineControlType;
                ushort rid = test.Binding.Rid;
                throw Log.Error(new RoutineStatusRecordNullException(type, rid));
            }

            if (result.Length < 2)
            {
                throw Log.Error(new RoutineStatusRecordLengthException(task.routineControlType, test.Binding.Rid, (ushort)2, (ushort)result.Length));
            }
        }

        /// <summary>
        /// Needs requestResultsTask to be set already, so it is called only after
        /// AddShieldedRequestRoutineResultTask.
        /// </summary>
        private void AddContinueAutostopAfterRequestResults()
        {
            Cliff<RoutineControlTask> cliff = new Cliff<RoutineControlTask>(requestResultsTask, ContinueAutostopAfterRequestResults);
            Add(cliff);
        }

        private void EnableSecurityLeaveAndEnterForRequestRoutineResults()
        {
            requestResultsTask!.LeaveEnterSecurityAtBusyRepeatRequest(
                node,
                test.Binding.AccessLevel,
                GetSecurityData(securityDataTask!),
                fingerprint);
        }

        /// <summary>
        /// Copies addressing from the start task and polls with asyncTimeoutMs and
        /// AsyncPollIntervalMs; it shares this set's time monitor.
        /// </summary>
        private void AddShieldedRequestRoutineResultTask(RoutineControlTask task)
        {
            requestResultsTask = new RoutineControlTask(
                task.AppLayer,
                task.SA,
                task.TA,
                TAType.Physical,
                RoutineControlType.requestRoutineResults,
                test.Binding.Rid,
                null,
                asyncTimeoutMs,
                AsyncPollIntervalMs,
                Priority)
                { TimeMonitor = TimeMonitor };

            // The shield consults IsStopOrderedAndIsBusyRepeatRequest with the wrapped request
            // when it finishes.
            Shield<RoutineControlTask> shield = new Shield<RoutineControlTask>(
                    requestResultsTask, IsStopOrderedAndIsBusyRepeatRequest);
            Add(shield);
        }

        /// <summary>
        /// Returns a new one-element array on each access, holding only the application data
        /// fingerprint DID.
        /// </summary>
        private static IEnumerable<DataIdentifier> FingerprintDids
        {
            get { return new DataIdentifier[] { DataIdentifier.applicationDataFingerprint }; }
        }

        /// <summary>
        /// Expected method from the test: Synchronous for synchronous tests, otherwise
        /// AsyncAutoStop or AsyncManualStop by IsAutomaticStop; any difference from what the start
        /// response reports throws.
        /// </summary>
        private void ValidateStartImplementationMethod(RoutineControlTask task)
        {
            RoutineImplementationMethod routineImplementationMethod;
            if (test.ExecutionType == ExecutionType.Synchronous)
            {
                routineImplementationMethod = RoutineImplementationMethod.Synchronous;
            }
            else
            {
                routineImplementationMethod = test.IsAutomaticStop ?
                    RoutineImplementationMethod.AsyncAutoStop :
                    RoutineImplementationMethod.AsyncManualStop;
            }

            if (routineImplementationMethod != task.ImplementationMethod)
            {
                throw Log.Error(new RoutineImplementationMethodMismatchException(
                    task.routineControlType, test.Binding.Rid, routineImplementationMethod, task.ImplementationMethod));
            }
        }

        private bool IsStopOrderedAndIsBusyRepeatRequest(RoutineControlTask task)
        {
            Iso14229NegativeResponseException? ex = task.Exception as Iso14229NegativeResponseException;
            // True only after Stop and when the request ended with NRC 0x21 (busyRepeatRequest);
            // without a stop the same response yields false.
            return (isStopOrdered && (ex != null) && (ex.Nrc == 0x21));
        }

        /// <summary>
        /// Without a stop only the default session follows; with a stop, a shielded stop request
        /// and a fresh result request come first, so the last routine task is a result request.
        /// </summary>
        private void ContinueAutostopAfterRequestResults(RoutineControlTask task)
        {
            if (isStopOrdered)
            {
                AddShieldedStopRoutineTask();
                AddRequestRoutineResultsTask();
            }
            AddFinalTasks();
        }

        private void AddShieldedStopRoutineTask()
        {
            RoutineControlTask task = CreateRoutineTask(RoutineControlType.stopRoutine, null);
            task.TimeMonitor = TimeMonitor;
            Shield<RoutineControlTask>
                shield = new Shield<RoutineControlTask>(
                    task, IgnoreStopError);
            Add(shield);
        }

        /// <summary>
        /// Predicate for the stop request's shield: true only for a negative response with code
        /// 0x24; any other failure or a success gives false.
        /// </summary>
        private static bool IgnoreStopError(RoutineControlTask task)
        {
            Iso14229NegativeResponseException? ex = task.Exception as Iso14229NegativeResponseException;
            return (ex != null) && (ex.Nrc == 0x24);
        }

        /// <summary>
        /// Can be called at any point; before polling starts it makes the coming result request use
        /// a zero timeout, during polling it stops the request's retries.
        /// </summary>
        public void Stop()
        {
            using (syncObject.EnterScope())
            {
                isStopOrdered = true;
                if (requestResultsTask != null)
                {
                    requestResultsTask.StopRetrying();
                }
                else
                {
                    // no result request has been issued yet, no need to poll
                    asyncTimeoutMs = 0;
                }
            }
        }

        private bool IsAutoStop
        {
            get { return test.IsAutomaticStop; }
        }

        /// <summary>
        /// Throws the first recorded exception if the set failed, and otherwise reports whether it
        /// has completed; a still running set gives false.
        /// </summary>
        private bool ValidateTaskCompleted()
        {
            if (State == TaskState.Failed)
            {
                Exception? ex = GetFirstException();
                Check.NotNull.Assert(Log, ex, "Task failed but there is no exception.");
                throw ex;
            }

            return State == TaskState.Completed;
        }

        /// <summary>
        /// Returns the last routine request in the sequence, unwrapping shields, so it reflects
        /// subtasks added at run time; for a synchronous test that is the start request.
        /// </summary>
        private RoutineControlTask? GetFinalRoutineControlTask()
        {
            RoutineControlTask? finalTask = null;
            foreach (ITask task in Tasks)
            {
                RoutineControlTask? tmpTask = task as RoutineControlTask;

                if (tmpTask != null)
                {
                    finalTask = tmpTask;
                }
                else
                {
                    Shield<RoutineControlTask>? shield = task as Shield<RoutineControlTask>;
                    if (shield != null)
                    {
                        finalTask = shield.Shielded;
                    }
                }

            }

            return finalTask;
        }

        /// <summary>
        /// Returns null while the run is not complete, and throws if it failed.
        /// </summary>
        public OnVehicleTestRunResults? GetResult()
        {
            if (!ValidateTaskCompleted())
            {
                return null;
            }

            AsyncStartResult? asyncStartResult = null;
            RoutineControlTask finalTask;

            // For asynchronous tests the start response is validated and reported as well; a start
            // that did not complete normally yields a result with no output.
            if (test.ExecutionType == ExecutionType.Asynchronous)
            {
                ValidateRoutineStatusRecord(startRoutineTask, test.AsyncStartOutput);
                Tea2PlusValueRecord? progressValue = GetStartRoutineOutput();
                asyncStartResult = new AsyncStartResult(startRoutineTask.ExecutionStatus, progressValue);

                if (startRoutineTask.ExecutionStatus != TestExecutionStatus.CompletedNormally)
                {
                    OnVehicleTestResult errorResult = new OnVehicleTestResult(
                        test.Id, startRoutineTask.ExecutionStatus, null, asyncStartResult);
                    return new OnVehicleTestRunResults(new List<OnVehicleTestResult> { errorResult });
                }
            }

            // Validated against test.Output, so the final record must be 2 bytes plus the output's
            // data size.
            finalTask = GetFinalRoutineControlTask()!;
            ValidateRoutineStatusRecord(finalTask, test.Output);

            OnVehicleTestResult result = new OnVehicleTestResult(
                test.Id,
                finalTask.ExecutionStatus,
                GetOutput(finalTask),
                asyncStartResult);

            return new OnVehicleTestRunResults(new List<OnVehicleTestResult> { result });
        }

        /// <summary>
        /// Same decoding as in PopProgressItems: a clone of AsyncStartOutput, filled from the start
        /// task's OutData only when it is non-empty.
        /// </summary>
        private Tea2PlusValueRecord? GetStartRoutineOutput()
        {
            Tea2PlusValueRecord? progressValue = null;

            if (test.AsyncStartOutput != null)
            {
                progressValue = (Tea2PlusValueRecord)test.AsyncStartOutput.Clone();

                DataLayout dl = new DataLayout(test.Binding.IsBigEndian);

                byte[] outData = startRoutineTask!.OutData;
                if (outData.Length != 0)
                {
                    progressValue.SetData(outData, dl);
                }
            }

            return progressValue;
        }

        /// <summary>
        /// Returns null when the test defines no output; otherwise a filled clone, left at its
        /// defaults if the response carried no data.
        /// </summary>
        private Tea2PlusValueRecord? GetOutput(RoutineControlTask finalTask)
        {
            if (test.Output != null)
            {
                Tea2PlusValueRecord output = (Tea2PlusValueRecord)test.Output.Clone();
                DataLayout dl = new DataLayout(test.Binding.IsBigEndian);
                byte[] outData = finalTask.OutData;

                if (outData.Length != 0)
                {
                    output.SetData(outData, dl);
                }

                return output;
            }

            return null;
        }

        private void ValidateRoutineStatusRecord(RoutineControlTask task, IValueRecord? output)
        {
            RoutineControlType routineControlType = task.routineControlType;
            byte[] statusOutput = task.RoutineStatusRecord;
            ushort rid = test.Binding.Rid;

            if (statusOutput == null)
            {
                throw Log.Error(new RoutineStatusRecordNullException(routineControlType, rid));
            }

            // With no output definition the record must be exactly 2 bytes; for example an output
            // of DataSize 4 requires 6 bytes.
            ushort expectedLength = (ushort)((output != null ? output.DataSize : 0));

            if (statusOutput.Length != 2 + expectedLength)
            {
                throw Log.Error(new RoutineStatusRecordLengthException(routineControlType, rid, (ushort)(2 + expectedLength), (ushort)statusOutput.Length));
            }

            if (statusOutput.Length < 2)
            {
                throw Log.Error(new RoutineStatusRecordLengthException(routineControlType, rid, (ushort)2, (ushort)statusOutput.Length));
            }

            // Byte 1 must appear in the test's valid execution status list; byte 0 is not checked
            // here.
            byte status = statusOutput[1];
            if (!test.ValidExecutionStatusList.Contains(status))
            {
                throw Log.Error(new RoutineExecutionStatusInvalidException(
                    routineControlType,
                    rid,
                    status));
            }
        }
    }
}
