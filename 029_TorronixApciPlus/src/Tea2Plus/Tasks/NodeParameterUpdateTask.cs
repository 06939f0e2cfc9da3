/*
 * Writes parameter values into one ECU node as a sequential task set. It first looks up the data
 * it needs, then builds the diagnostic write steps from it. The constructor queues an optional
 * security-data lookup. For parameters without a binding for the node's MSW part number, it also
 * queues either a binding lookup or a match against caller-supplied bindings. Once those lookups
 * are done, Execute calls Initiate a single time. Initiate assigns bindings, groups address and
 * DID writes into one WriteSameAccessNodeDataTask per access level, and adds session, DTC-setting
 * and reset steps around them. GetResult maps each write's outcome back to its parameter and adds
 * failures to the caller's list as ParameterNodeException entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using static Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusParameterUpdate;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Tea2Plus.Entities.Memory;


#nullable enable

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// Its state runs in two phases: lookup tasks added by the constructor, then write and session
    /// tasks added by Initiate once isInitiated flips.
    /// </summary>
    internal class NodeParameterUpdateTask : SequentialTaskSet
    {
        /// <summary>
        /// Reset count reported in the result; GetAddressResults fills it while collecting address
        /// write results.
        /// </summary>
        private int nodeEcuResest;
        /// <summary>
        /// Set only when the key-off-on-reset task completed; GetResult reads its restart exception
        /// to report an ECU that did not wake up.
        /// </summary>
        private SingleEcuAwakeDetectTask? detectAwakeAfterResetTask;
        /// <summary>
        /// Bindings taken from the caller's list for parameters that need one; stays null when no
        /// caller list was given or no parameter needed a binding.
        /// </summary>
        private List<IParameterBinding>? knownBindings;
        /// <summary>
        /// Each lookup task (security data, bindings) counts for 25 of the 100 progress points in
        /// GetProgress.
        /// </summary>
        private const int DbServiceWeight = 25;
        /// <summary>
        /// Keyed by memory range, so a second parameter on an equal range is detected as a
        /// duplicate in Initiate.
        /// </summary>
        private Dictionary<Tea2PlusMemoryRange, Tea2PlusParameter> addressParameters = new();
        /// <summary>
        /// Keyed by data identifier, so a second parameter on the same DID is detected as a
        /// duplicate in Initiate.
        /// </summary>
        private Dictionary<ushort, Tea2PlusParameter> DidParameters = new();
        /// <summary>
        /// Missing-binding errors collected when abortNodeOnFirstFailure is false; GetResult
        /// reports them only if the task did not fail.
        /// </summary>
        private List<ParameterNodeException> bindingsMissing = new List<ParameterNodeException>();
        /// <summary>
        /// Parameters without a usable binding; Initiate drops them from parameters after its loop
        /// so later error reporting skips them.
        /// </summary>
        private List<Tea2PlusParameter> parametersToRemove = new List<Tea2PlusParameter>();

        /// <summary>
        /// Initiate a new node update task.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If parameter priority is not in the interval 0-127.
        /// </exception>
        internal NodeParameterUpdateTask(IDiagnosticServices appLayer,
            ushort sa,
            Tea2PlusNode node,
            IParameterDataSource parameterSource,
            ISecuritySource? securitySource,
            IList<Tea2PlusParameter> parameters,
            ParameterAccessType preferredAccessType,
            ParameterUpdateResultLevel resultLevel,
            bool abortNodeOnFirstFailure,
            bool useKeyOffOnReset,
            int priority,
            Fingerprint fingerprint) : this(appLayer, sa, node, parameterSource, securitySource, parameters, preferredAccessType, resultLevel, abortNodeOnFirstFailure, useKeyOffOnReset, priority, fingerprint, null)
        {

        }

        /// <summary>
        /// Initiate a new node update task.
        /// </summary>
        /// <param name="nodeBindings">
        /// If passed on this bindings is the only ones to use. If one does not correspond to a parameter
        /// an exception else sort out errors in Tea2PlusParameter bindings. Accept only parameters with bindings
        /// corresponding to nodes msw or nodes common bindings.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If parameter priority is not in the interval 0-127.
        /// </exception>
        internal NodeParameterUpdateTask(IDiagnosticServices appLayer,
            ushort sa,
            Tea2PlusNode node,
            IParameterDataSource parameterSource,
            ISecuritySource? securitySource,
            IList<Tea2PlusParameter> parameters,
            ParameterAccessType preferredAccessType,
            ParameterUpdateResultLevel resultLevel,
            bool abortNodeOnFirstFailure,
            bool useKeyOffOnReset,
            int priority,
            Fingerprint fingerprint,
            object? reserver,
            List<IParameterBinding>? nodeBindings = null,
            IPreProgramming? preProgramming = null) : base(priority)
        {
            this.appLayer = appLayer;
            this.sa = sa;
            this.node = node;
            this.parameterSource = parameterSource;
            this.securitySource = securitySource;
            this.preferredAccessType = preferredAccessType;
            // Copied into a new list because Initiate removes entries from it, and that must not
            // touch the caller's list.
            this.parameters = new List<Tea2PlusParameter>(parameters);
            this.resultLevel = resultLevel;
            this.abortNodeOnFirstFailure = abortNodeOnFirstFailure;
            this.useKeyOffOnReset = useKeyOffOnReset;
            // Without a caller value, a default PreProgramming instance is used, and its
            // ControlDTCOff flag drives the session and DTC steps.
            this.preProgramming = preProgramming ?? new PreProgramming();
            this.priority = priority;
            this.fingerprint = fingerprint;
            // Physical addressing of the node itself is the default target; the functional
            // broadcast address is used only for the ControlDTCOff steps.
            this.ta = this.node.Id.PhysicalAddress;
            this.taType = TAType.Physical;
            this.reserver = reserver;
            // The security lookup is queued before the binding lookup, so it sits first in the
            // set.
            this.AddSecurityDataTask();
            // Must run after the fields are set, since it reads parameters, node and
            // parameterSource.
            this.AddParameterBindingTask(nodeBindings);
        }

        /// <summary>
        /// Called once at the end of Initiate, so the steps it adds come after every write task.
        /// </summary>
        private void AddFinalTasks()
        {
            // A key-off-on-reset ends the sequence; no default-session step is added here in that
            // branch, only possibly later from the callback.
            if (useKeyOffOnReset)
            {
                // The reset is sent physically and with the subfunction KeyOffOnReset; the two
                // false arguments and the priority are passed through unchanged.
                var resetTask = new CoordinatedEcuResetTask(
                    this.appLayer,
                    this.sa,
                    this.node,
                    TAType.Physical,
                    false,
                    (byte)ECUResetSubfunction.KeyOffOnReset,
                    false,
                    this.Priority);
                this.Add(resetTask);

                // detect if ECU is awake after reset, this is always done with Physical addressing since physical address is available after reset
                // functional address is not guaranteed to be the same after power cycle
                this.Add(
                    new Cliff(
                        this,
                        () =>
                        {
                            this.AddDetectAwakeAfterSuccessfulReset(resetTask);
                        })
                    );
            }
            else if (this.extendedSessionTask != null && !preProgramming.ControlDTCOff)
            {
                //change back to default only use extended sessions when needed no changes back and forth
                //only needed when there are binding tasks in the nodes main list and not when only binding tasks in the nodes bindings list.
                this.defaultSessionTask = new CoordinatedSessionControlTask(
                    appLayer,
                    sa,
                    node.Id.PhysicalAddress,
                    TAType.Physical,
                    false,
                    SessionType.DefaultSession,
                    this.Priority,
                    this.reserver,
                    true);
                this.Add(this.defaultSessionTask);
            }
            else if (this.extendedSessionTask != null && preProgramming.ControlDTCOff)
            {
                //change back to default only use extended sessions when needed no changes back and forth
                //only needed when there are binding tasks in the nodes main list and not when only binding tasks in the nodes bindings list.
                this.defaultSessionTask = new CoordinatedSessionControlTask(
                    appLayer,
                    sa,
                    GetBroadcastAddress(),
                    TAType.Functional,
                    false,
                    SessionType.DefaultSession,
                    this.Priority,
                    this.reserver,
                    true);
                this.Add(this.defaultSessionTask);
            }
        }

        /// <summary>
        /// Runs from the callback queued in AddFinalTasks, after the reset task has had its turn in
        /// the sequence.
        /// </summary>
        private void AddDetectAwakeAfterSuccessfulReset(CoordinatedEcuResetTask keyOffOnResetTask)
        {
            // A reset that did not complete gets no awake check, so detectAwakeAfterResetTask
            // stays null and GetResult adds no restart error.
            if (keyOffOnResetTask.State == TaskState.Completed)
            {
                // Waits on the node's physical address for up to the node's maximum
                // key-off-on-reset time.
                detectAwakeAfterResetTask = new SingleEcuAwakeDetectTask(appLayer,
                    sa,
                    ta,
                    priority,
                    node.MaximumResetTimes.MaximumKeyOffOnResetTime
                );
                Add(detectAwakeAfterResetTask);
            }
            // This closing step is added whether or not the reset completed, so the functional
            // session opened for ControlDTCOff is always closed.
            if (extendedSessionTask != null && preProgramming.ControlDTCOff)
            {
                defaultSessionTask = new CoordinatedSessionControlTask(
                    appLayer,
                    sa,
                    GetBroadcastAddress(),
                    TAType.Functional,
                    false,
                    SessionType.DefaultSession,
                    this.Priority,
                    this.reserver,
                    true);
                Add(defaultSessionTask);
            }
        }

        /// <summary>
        /// Never below 1: with no address parameters it yields 1.
        /// </summary>
        private int NumberOfAddressParams => Math.Max(addressParameters.Count, 1);

        /// <summary>
        /// Never below 1: with no DID parameters it yields 1.
        /// </summary>
        private int NumberOfDidParams => Math.Max(DidParameters.Count, 1);

        /// <summary>
        /// Decides how parameters without a binding for this node's MSW part number get one. With a
        /// caller list they are matched locally; without one, a lookup task is queued.
        /// </summary>
        private void AddParameterBindingTask(List<IParameterBinding>? nodeBindings)
        {
            // A parameter needs a binding if it has none or its binding belongs to another MSW
            // part number. If none need one, nothing is queued and Initiate keeps the existing
            // bindings.
            List<Tea2PlusParameter> bindingRequest = parameters.Where(p => p.ParameterBinding == null || p.ParameterBinding.Msw != node.MswPartnumber).ToList();
            if (bindingRequest.Count > 0)
            {
                if (nodeBindings != null)
                {
                    knownBindings = new List<IParameterBinding>();
                    foreach (Tea2PlusParameter parameter in bindingRequest)
                    {
                        // SingleOrDefault throws if nodeBindings holds two bindings with the same
                        // code. A parameter with no match is left out, and Initiate later reports
                        // it as missing a binding.
                        IParameterBinding? binding = nodeBindings.SingleOrDefault(b => b.ParameterCode == parameter.Id.Code);
                        if (binding != null)
                        {
                            knownBindings.Add(binding);
                        }
                    }
                }
                else
                {
                    // The filter asks only for the codes of parameters that need a binding, ANDed
                    // with an always-true expression.
                    ParameterCodeFilter codeFilter = new ParameterCodeFilter();
                    foreach (Tea2PlusParameter parameter in bindingRequest)
                    {
                        codeFilter.ParameterCodes.Add(parameter.Id.Code);
                    }
                    // A vehicle holding just this node limits the lookup to this node's bindings.
                    Vehicle requestVehicle = new Vehicle();
                    requestVehicle.Nodes.Add(node);
                    FilterExpression<IParameterFilter> filterExpression =
                        FilterExpression<IParameterFilter>.And(codeFilter, FilterExpression<IParameterFilter>.True());

                    this.bindingTask = new ParameterBindingTask(
                        parameterSource,
                        requestVehicle,
                            () => filterExpression,
                        Priority,
                        preferredAccessType);
                    // Added after the security task, so the write tasks built from its result come
                    // later in the set.
                    Add(this.bindingTask);
                }
            }
        }

        /// <summary>
        /// True at most until Initiate succeeds. It checks only that the lookups are done: the
        /// binding task when there is one, otherwise the security task when there is one.
        /// </summary>
        private bool IsReadyForInitiate
        {
            get {
                if (isInitiated)
                {
                    return false;
                }
                if (bindingTask == null)
                {
                    return (securityDataTask == null || securityDataTask.State == TaskState.Completed);
                }
                return bindingTask.State == TaskState.Completed;
            }
        }

        /// <summary>
        /// Builds the write tasks just before running the set. A failure while building is stored
        /// on the task through Set instead of escaping Execute.
        /// </summary>
        public override void Execute()
        {
            if (IsReadyForInitiate)
            {
                try
                {
                    Initiate();
                }
                catch (Exception exception)
                {
                    Set(exception);
                }
            }
            base.Execute();
        }

        protected override TaskState EvaluateState()
        {

            // While the lookups are done but Initiate has not run, the set still lacks its write
            // tasks. Reporting Idle keeps the base evaluation from treating it as finished.
            if (IsReadyForInitiate)
            {
                return TaskState.Idle;
            }
            else
            {
                return base.EvaluateState();
            }
        }


        /// <summary>
        /// Works in hundredths of a percent and divides by 100 at the end. Lookup tasks weigh 25
        /// points each, and write tasks share what is left, weighted by their service-task counts.
        /// </summary>
        public override Progress GetProgress()
        {
            int percent = 0;
            if (securityDataTask != null)
            {
                // Example: security at 100% and binding at 40% give 2500 + 1000 = 3500, shown as
                // 35% before initiation.
                percent = percent + securityDataTask.GetProgress().Percentage * DbServiceWeight;
            }
            if (bindingTask != null)
            {
                percent = percent + bindingTask.GetProgress().Percentage * DbServiceWeight;
            }
            if (!isInitiated)
            {
                return new Progress(percent / 100, new ParameterUpdateProgressDetails() { EcuResets = 0 });
            }

            int totalCount = 0;
            int totalValue = 0;
            int ecuResets = 0;

            // Only write tasks count here; session, DTC and reset steps add no progress.
            foreach (ITask task in Tasks)
            {
                if (task is WriteSameAccessNodeDataTask writeTask)
                {
                    totalCount += writeTask.NumberOfServiceTasks;
                    Progress progress = writeTask.GetProgress();
                    totalValue += progress.Percentage * writeTask.NumberOfServiceTasks;
                    ecuResets += ((ParameterUpdateProgressDetails)progress.Details)?.EcuResets ?? 0;
                }
            }
            // After initiation with no write tasks there is nothing left to wait for, so progress
            // is 100%.
            if (totalCount == 0)
            {
                return new Progress(100, new ParameterUpdateProgressDetails() { EcuResets = ecuResets });
            }
            // Example: both lookups done gives 5000; a write average of 60% gives (5000 + 5000 /
            // 100 * 60) / 100 = 80. Without any lookup tasks the result equals the write average.
            return new Progress((percent + (10000 - percent) / 100 * (totalValue / totalCount)) / 100, new ParameterUpdateProgressDetails() { EcuResets = ecuResets });
        }

        /// <summary>
        /// Takes the security levels for this node's MSW part number. securities stays null if
        /// there is no lookup or no entry, so every nonzero access level then fails in
        /// CreateOrGetTask.
        /// </summary>
        private void GetSecurityResults()
        {
            IDictionary<string, LevelSecurityData>? results = this.securityDataTask?.GetResult();
            if (results != null && results.TryGetValue(node.MswPartnumber, out LevelSecurityData? lsd))
            {
                securities = lsd;
            }
        }

        /// <summary>
        /// Runs at most once, from Execute. An exception thrown here leaves isInitiated false, and
        /// GetResult then returns the node with no updated parameters.
        /// </summary>
        private void Initiate()
        {
            IDictionary<string, IList<IParameterBinding>>? bindings = null;
            GetSecurityResults();
            if (bindingTask != null)
            {
                bindings = this.bindingTask.GetResult();
            }
            else if (this.knownBindings != null)
            {
                // Caller bindings are turned into the same code-to-list shape the lookup task
                // returns, one binding per code.
                bindings = this.knownBindings.ToDictionary(b => b.ParameterCode, b => (IList<IParameterBinding>) new List<IParameterBinding> { b });
            }
            bool isSecurityRequired = false;
            foreach (Tea2PlusParameter parameter in this.parameters)
            {
                if (bindings != null)
                {
                    if (bindings.TryGetValue(parameter.Id.Code, out IList<IParameterBinding>? parameterBindings))
                    {
                        // Only the first binding returned for a code is used.
                        parameter.ParameterBinding = parameterBindings[0];
                    }
                    else
                    {
                        // A parameter whose code found no binding keeps its own only if that
                        // binding already belongs to this node's MSW part number.
                        if (parameter.ParameterBinding == null || parameter.ParameterBinding.Msw != node.MswPartnumber)
                        {
                            ParameterBindingMissingException ex = new ParameterBindingMissingException(new string[] { node.MswPartnumber }, parameter.Id.Code);
                            if (this.abortNodeOnFirstFailure)
                            {
                                // With abortNodeOnFirstFailure the whole node stops at the first
                                // parameter lacking a binding.
                                throw NodeParameterUpdateTask.log.Error(ex);
                            }
                            else
                            {
                                bindingsMissing.Add(new ParameterNodeException(parameter.Id, (INodeId)node.Id, ex));
                                parametersToRemove.Add(parameter);
                                // The parameter is skipped now and removed after the loop, because
                                // the list cannot be changed while it is being iterated.
                                continue;
                            }
                        }
                    }
                }

                // Parameters without a definition or without a value are kept in the list but
                // produce no write.
                if (parameter.HasDefinition && parameter.Value.HasValue)
                {
                    AccessModeType accessMode = parameter.AccessMode;
                    if (accessMode.Equals(AccessModeType.ReadOnly))
                    {
                        // A read-only parameter stops the whole node, not only that parameter;
                        // AddNodeErrorsToErrorlist gives the others a generic error.
                        throw NodeParameterUpdateTask.log.Error(new ParameterNoWriteAccessException(parameter.Id.Code));
                    }
                    byte[] data = parameter.GetRawWriteData(this.preferredAccessType, out DataLayout fld);
                    ParameterAccessType accessType;
                    // Flags test: the preferred access type is used if the binding allows it.
                    // Otherwise the binding's own write access types are used as they stand.
                    if (((int)parameter.ParameterBinding.WriteAccessTypes & (int) this.preferredAccessType) > 0)
                    {
                        accessType = this.preferredAccessType;
                    }
                    else
                    {
                        accessType = parameter.ParameterBinding.WriteAccessTypes;
                    }
                    switch (accessType)
                    {
                        case ParameterAccessType.NoAccess:
                            break;
                        case ParameterAccessType.AddressParameter:
                            IAddressParameterBinding? addressParameterBinding = parameter.ParameterBinding.GetAddressBinding();
                            if (addressParameterBinding == null)
                            {
                                // A binding without an address part produces no write for this
                                // parameter.
                                break;
                            }
                            Tea2PlusMemoryRange memoryRange = (Tea2PlusMemoryRange)addressParameterBinding.MemoryRange;
                            // When a second parameter maps to the exact same range, the node stops
                            // with a duplicate address error.
                            if (this.addressParameters.TryGetValue(memoryRange, out Tea2PlusParameter? rangeParameter))
                            {
                                throw NodeParameterUpdateTask.log.Error(new ParameterUpdateDuplicateAddressException(parameter.Id.Code, rangeParameter.Id.Code, this.node.ToString()));
                            }
                            // Recorded before the write is queued, so the result phase can map the
                            // range back to this parameter.
                            this.addressParameters.Add(memoryRange, parameter);
                            if (addressParameterBinding.AccessLevel > 0)
                            {
                                // isSecurityRequired is never reset inside the loop, so once one
                                // parameter needs a security level, every later parameter's write
                                // task is created for the extended session too.
                                isSecurityRequired = true;
                            }
                            // The session type is fixed when a write task for an access level is
                            // first created. Later parameters with the same level reuse that task
                            // whatever session type they pass.
                            this.AddRangesAndRecords(addressParameterBinding.AccessLevel, (Tea2PlusMemoryRange)addressParameterBinding.MemoryRange, data, GetSessionType(isSecurityRequired));
                            break;
                        case ParameterAccessType.DIDParameter:
                            IDIDParameterBinding? parameterBinding = parameter.ParameterBinding.GetDIDBinding();
                            // A binding without a DID part produces no write for this parameter.
                            if (parameterBinding != null)
                            {
                                // Two parameters on the same DID stop the node, as duplicate
                                // ranges do.
                                if (this.DidParameters.TryGetValue(parameterBinding.DataIdentifier, out Tea2PlusParameter? keyParameter))
                                {
                                    throw NodeParameterUpdateTask.log.Error(new ParameterUpdateDuplicateDidException(parameter.Id.Code, this.DidParameters[parameterBinding.DataIdentifier].Id.Code, this.node.ToString()));
                                }
                                this.DidParameters.Add(parameterBinding.DataIdentifier, parameter);
                                if (parameterBinding.ReadWriteAccessLevel > 0)
                                {
                                    isSecurityRequired = true;
                                }
                                this.AddDids(parameterBinding.ReadWriteAccessLevel, parameterBinding.DataIdentifier, data, GetSessionType(isSecurityRequired));
                            }
                            break;
                    }
                }
            }

            // Dropped here so that GetResult's per-parameter errors do not repeat the
            // missing-binding errors already in bindingsMissing.
            foreach(var parameter in parametersToRemove)
            {
                parameters.Remove(parameter);
            }

            // With ControlDTCOff, a functional extended session and then DTC setting off are
            // placed ahead of every task already in the set.
            if (preProgramming.ControlDTCOff)
            {
                extendedSessionTask = new CoordinatedSessionControlTask(
                    appLayer,
                    sa,
                    GetBroadcastAddress(),
                    TAType.Functional,
                    false,
                    SessionType.ExtendedDiagnosticSession,
                    priority,
                    reserver,
                    true);
                // Position 0, so the session is opened before the DTC request inserted at position
                // 1.
                Insert(0, extendedSessionTask);

                controlDtcOffTask = new ControlDTCSettingTask(
                    this.appLayer,
                    new AI(this.sa, ConnectionToAddress<BroadcastAddress>.Instance.Get(Tea2PlusContext.CommunicationBroker.GetConnection(this.appLayer)), TAType.Functional),
                    false,
                    DTCSettingType.Off,
                    null,
                    true, priority);

                Insert(1, controlDtcOffTask);
            }
            else if (extendedSessionTask == null & isSecurityRequired)
            {
                this.extendedSessionTask = new CoordinatedSessionControlTask(appLayer, sa, ta, taType, false, SessionType.ExtendedDiagnosticSession, this.priority, this.reserver, true);
                Insert(0, this.extendedSessionTask);
            }
            // Write tasks are initiated only after all ranges and DIDs have been added to them.
            InitiateSameAccessTasks();
            AddFinalTasks();
            // Set last, so an exception above leaves the task uninitiated.
            isInitiated = true;
        }

        /// <summary>
        /// Broadcast address of the connection behind appLayer, used for every functional session
        /// and DTC request.
        /// </summary>
        private ushort GetBroadcastAddress()
        {
            return ConnectionToAddress<BroadcastAddress>.Instance.Get(
                Tea2PlusContext.CommunicationBroker.GetConnection(this.appLayer));
        }

        /// <summary>
        /// Extended if an extended-session step already exists or security is needed, default
        /// otherwise.
        /// </summary>
        private SessionType GetSessionType(bool isSecurityRequired)
        {
            return this.extendedSessionTask != null || isSecurityRequired ? SessionType.ExtendedDiagnosticSession : SessionType.DefaultSession;
        }

        private void InitiateSameAccessTasks()
        {
            foreach (ITask task in this.Tasks)
            {
                if (task is WriteSameAccessNodeDataTask writeTask)
                {
                    writeTask.Initiate();
                }
            }
        }

        /// <summary>
        /// Without a security source no lookup is queued, and only access level 0 writes can get a
        /// task.
        /// </summary>
        private void AddSecurityDataTask()
        {
            if (this.securitySource != null)
            {
                this.securityDataTask = new SecurityDataTask(this.securitySource, this.node, this.priority);
                this.Add(this.securityDataTask);
            }
        }

        /// <summary>
        /// Splits the parameter's range into pieces no larger than WriteMemoryMaxDataSize and
        /// queues each piece with its slice of the data.
        /// </summary>
        private void AddRangesAndRecords(byte accessLevel, Tea2PlusMemoryRange memoryRange, byte[] nodeData, SessionType sessionType)
        {
            WriteSameAccessNodeDataTask? task = this.CreateOrGetTask(accessLevel, sessionType);
            if (task == null)
            {
                // Level 0 always gets a task, so this is reached only for a nonzero level with no
                // security data.
                throw NodeParameterUpdateTask.log.Fatal(new SecurityDataMissingException(AccessOperation.WriteAddress, memoryRange.MemoryAddress, accessLevel, node.MswPartnumber, node.Id));
            }
            foreach (Tea2PlusMemoryRange addressRange in memoryRange.Split(WriteMemoryMaxDataSize))
            {
                byte[] partitionedData = new byte[addressRange.Size];
                // Offset of the piece from the start of the parameter's range. Example: a piece
                // starting 0x40 bytes into the range takes nodeData from index 0x40 for its size.
                uint offset = addressRange.MemoryAddress.Address - memoryRange.MemoryAddress.Address;
                Array.Copy(nodeData, offset, partitionedData, 0, (int)addressRange.Size);
                task.WriteMemoryRangesTask.AddRangeAndRecord(addressRange, partitionedData);
            }
        }

        /// <summary>
        /// Limits the size of memory ranges based on a theorectical limit where the block size
        /// in the EEPM buffer assumes it is the maximum size. The general maximum size for a block 
        /// is 4096 with metadata or 4093 without. This length is set in the diagnostic design 
        /// specification for the EEPM buffer. 
        /// </summary>
        internal static uint WriteMemoryMaxDataSize => MaxSize -
                 Tea2PlusMemoryAddress.AddressByteLength -
                 Tea2PlusMemoryRange.SizeByteLength - 1;

        /// <summary>
        /// Returns maxDataSize unchanged unless the EEPM buffer is enabled, the range is in memory
        /// FlashMemoryId and the buffer size for maxDataSize exceeds the buffer limit; then it
        /// returns uint.MaxValue.
        /// </summary>
        private static uint CalculateMaxWithEepmBuffer(uint maxDataSize, IMemoryRange memoryRange)
        {
            if (EepmBuffer.Enabled && memoryRange.MemoryAddress.MemoryIdentifier == FlashMemoryId)
            {
                EepmBuffer eepm = new EepmBuffer();
                uint bufferSize = eepm.CalculateBufferSize(maxDataSize);
                if (bufferSize > eepm.Limit)
                {
                    maxDataSize = uint.MaxValue;
                }
            }

            return maxDataSize;
        }

        /// <summary>
        /// Queues one DID write with the task for its access level, failing the node when that
        /// level has no security data.
        /// </summary>
        private void AddDids(byte accessLevel, ushort did, byte[] data, SessionType sessionType)
        {
            WriteSameAccessNodeDataTask? task = this.CreateOrGetTask(accessLevel, sessionType);
            if (task == null)
            {
                throw log.Fatal(new SecurityDataMissingException(AccessOperation.WriteDid, did, accessLevel, node.MswPartnumber, node.Id));
            }
            task.WriteDataIdentifiersTask.AddDataIdentifier(did, data);
        }

        /// <summary>
        /// One write task per access level. A new one is added at the end of the set, after any
        /// tasks already there.
        /// </summary>
        private WriteSameAccessNodeDataTask? CreateOrGetTask(byte accessLevel, SessionType sessionType)
        {
            WriteSameAccessNodeDataTask? task = this.FindTask(accessLevel);
            if (task == null)
            {
                ISecurityData? security = null;
                security = this.GetSecurity(accessLevel);
                // Level 0 needs no security data and gets a task with null security; any other
                // level without data returns null.
                if (security == null && accessLevel != 0)
                {
                    return null;
                }
                task = new WriteSameAccessNodeDataTask(
                    this.appLayer,
                    this.sa,
                    this.node,
                    this.abortNodeOnFirstFailure,
                    security,
                    accessLevel,
                    Priority,
                    fingerprint,
                    sessionType);
                this.Add(task);
            }
            return task;
        }

        /// <summary>
        /// Data is returned only for a nonzero level present in the node's security results.
        /// </summary>
        private ISecurityData? GetSecurity(byte accessLevel)
        {
            if (accessLevel != 0 && securities != null && securities.Contains(accessLevel))
            {
                return securities[accessLevel];
            }
            return null;
        }

        /// <summary>
        /// Returns the first write task with that level; CreateOrGetTask never adds a second, so
        /// there is at most one.
        /// </summary>
        private WriteSameAccessNodeDataTask? FindTask(byte accessLevel)
        {
            foreach (ITask task in Tasks)
            {
                if (task is WriteSameAccessNodeDataTask writeTask && writeTask.AccessLevel == accessLevel)
                {
                    return writeTask;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds this node's failures to the shared errors list, which may already hold entries for
        /// other nodes; lookups below match on both parameter and node id.
        /// </summary>
        internal UpdateNode GetResult(List<ParameterNodeException> errors)
        {
            List<Tea2PlusParameter> nodeParameters = new();

            // A failed wake-up after the reset is reported once, on the last parameter in the
            // list.
            if (detectAwakeAfterResetTask?.EcuRestartException != null)
            {
                ParameterNodeException exception = new ParameterNodeException(parameters.Last().Id, node.Id, 
                    detectAwakeAfterResetTask.EcuRestartException);
                errors.Add(exception);
            }

            if (State == TaskState.Failed)
            {
                // Prefers the set's own exception and falls back to the first failed lookup,
                // session or reset task.
                Exception? error = Exception ?? GetFirstNonWriteException();
                if (error != null)
                {
                    AddNodeErrorsToErrorlist(errors, error);
                    // A failure before the write tasks existed ends here: every parameter already
                    // has an error and none were updated.
                    if (!isInitiated)
                    {
                        return new UpdateNode(node.Id);
                    }
                }
            }
            else
            {
                // Missing bindings are reported only when the task did not fail; in a failed run,
                // the per-parameter errors above cover those parameters instead.
                errors.AddRange(bindingsMissing);
            }

            if (isInitiated)
            {
                // Per-parameter outcomes here replace any generic error added above for the same
                // parameter and node.
                GetAddressParametersResult(errors, nodeParameters);
                GetDidParametersResult(errors, nodeParameters);
            }
            else
            {
                // Add NotExecuted error for all parameters
                if (State != TaskState.Failed)
                {
                    // Reached when the task did not fail but never initiated, so no parameter was
                    // written.
                    foreach(Tea2PlusParameter parameter in parameters)
                    {
                        errors.Add(new ParameterNodeException(parameter.Id, node.Id, new NotExecutedException()));
                    }
                }
            }

            UpdateNode result = new UpdateNode(node.Id, nodeParameters);
            // The reset count collected while reading address results in
            // GetAddressParametersResult.
            result.EcuResets = nodeEcuResest;
            return result;
        }

        /// <summary>
        /// Only the parameters named by a read-only or duplicate error get that exception; the
        /// others get a generic not-updated error. Any other error type is attached to every
        /// parameter.
        /// </summary>
        private void AddNodeErrorsToErrorlist(List<ParameterNodeException> errors, Exception error)
        {
            foreach (Tea2PlusParameter parameter in parameters)
            {
                if(error is ParameterNoWriteAccessException accessException)
                {
                    if(accessException.ParameterCode == parameter.Id.Code)
                    {
                        errors.Add(new ParameterNodeException(parameter.Id, node.Id, accessException));
                    }
                    else
                    {
                        errors.Add(new ParameterNodeException(parameter.Id, node.Id, 
                            new Exception("Parameter "+ parameter.Id.Code + " not updated due to other error.")));
                    }
                }
                else if (error is ParameterUpdateDuplicateAddressException duplicateException)
                {
                    if(duplicateException.ParameterCode1 == parameter.Id.Code || duplicateException.ParameterCode2 == parameter.Id.Code)
                    {
                        errors.Add(new ParameterNodeException(parameter.Id, node.Id, duplicateException));
                    }
                    else
                    {
                        errors.Add(new ParameterNodeException(parameter.Id, node.Id, 
                            new Exception("Parameter "+ parameter.Id.Code + " not updated due to other error.")));
                    }
                }
                else if (error is ParameterUpdateDuplicateDidException duplicateDidException)
                {
                    if(duplicateDidException.ParameterCode1 == parameter.Id.Code || duplicateDidException.ParameterCode2 == parameter.Id.Code)
                    {
                        errors.Add(new ParameterNodeException(parameter.Id, node.Id, duplicateDidException));
                    }
                    else
                    {
                        errors.Add(new ParameterNodeException(parameter.Id, node.Id, 
                            new Exception("Parameter "+ parameter.Id.Code + " not updated due to other error.")));
                    }
                }
                else
                {
                    errors.Add(new ParameterNodeException(parameter.Id, node.Id, error));
                }
            }
        }

        /// <summary>
        /// Looks only at failed lookup, session, DTC and reset tasks. If the task itself holds no
        /// exception, it asks a task set for its first one.
        /// </summary>
        private Exception? GetFirstNonWriteException()
        {
            foreach (ITask task in Tasks)
            {
                if (!(task is WriteSameAccessNodeDataTask) && task.State == TaskState.Failed)
                {
                    Exception? exception = task.Exception;
                    if (exception == null && task is TaskSet taskSet)
                    {
                        exception = taskSet.GetFirstException();
                    }
                    if (exception != null)
                    {
                        return exception;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Joins the DID results of every per-level write task into one list.
        /// </summary>
        private IList<WriteDataIdentifiersTask.WriteDataIdentifierResult> GetDidResults()
        {
            List<WriteDataIdentifiersTask.WriteDataIdentifierResult> didResults = new List<WriteDataIdentifiersTask.WriteDataIdentifierResult>();
            foreach (ITask task in Tasks)
            {
                if (task is WriteSameAccessNodeDataTask sameAccessNodeDataTask)
                {
                    IList<WriteDataIdentifiersTask.WriteDataIdentifierResult> partialDidResults = sameAccessNodeDataTask.GetDidResults();
                    didResults.AddRange(partialDidResults);
                }
            }
            return didResults;
        }

        /// <summary>
        /// generalError is the first exception from a failed write task. It becomes the inner
        /// exception for DIDs that have no result of their own.
        /// </summary>
        private void GetDidParametersResult(List<ParameterNodeException> errors, List<Tea2PlusParameter> nodeParameters)
        {
            IList<WriteDataIdentifiersTask.WriteDataIdentifierResult> didResults = GetDidResults();

            Exception? generalError = null;
            foreach (ITask task in Tasks)
            {
                if (task is WriteSameAccessNodeDataTask writeTask && task.State == TaskState.Failed)
                {
                    generalError = writeTask.GetFirstException();
                    if (generalError != null)
                    {
                        break;
                    }
                }
            }

            foreach (KeyValuePair<ushort, Tea2PlusParameter> pair in DidParameters)
            {
                ushort did = pair.Key;
                WriteDataIdentifiersTask.WriteDataIdentifierResult? result = didResults.FirstOrDefault(x => x.Did.Equals(did));
                // Drops any earlier error for this parameter on this node so the DID outcome below
                // is the one reported.
                ParameterNodeException? error = errors.SingleOrDefault(e => pair.Value.Id.Equals(e.ParameterId) && node.Id.Equals(e.NodeId));
                if (error != null)
                {
                    errors.Remove(error);
                }
                // No result means the DID write never ran, for example because an earlier step in
                // its write task failed.
                if (result == null)
                {
                    errors.Add(new ParameterNodeException(pair.Value.Id, node.Id, new NotExecutedException("Not executed. Examine inner exception for details.", generalError)));
                }
                else if (result.State != TaskState.Completed)
                {
                    errors.Add(new ParameterNodeException(pair.Value.Id, node.Id, result.Error));
                }
                else
                {
                    nodeParameters.Add(pair.Value);
                }
            }
        }

        /// <summary>
        /// Joins the memory-range results of every per-level write task into one list.
        /// </summary>
        private IList<WriteMemoryRangesTask.WriteMemoryRangesResult> GetAddressResults()
        {
            List<WriteMemoryRangesTask.WriteMemoryRangesResult> addressResults = new List<WriteMemoryRangesTask.WriteMemoryRangesResult>();
            foreach (ITask task in Tasks)
            {
                if (task is WriteSameAccessNodeDataTask sameAccessNodeDataTask)
                {
                    ResultWriteMemoryRangesResult partialResults = sameAccessNodeDataTask.GetMemoryRangesResult();
                    // Assigned, not summed, so the count kept is that of the last write task in
                    // the set.
                    nodeEcuResest = partialResults.NumberOfEcuResetsCount;
                    addressResults.AddRange(partialResults.Results);
                }
            }
            return addressResults;
        }

        /// <summary>
        /// Address parameters are checked through RangeIsOk against all written pieces. A failure
        /// without a range error falls back to NotExecuted wrapping the first write-task exception.
        /// </summary>
        private void GetAddressParametersResult(List<ParameterNodeException> errors, List<Tea2PlusParameter> nodeParameters)
        {
            IList<WriteMemoryRangesTask.WriteMemoryRangesResult> addressResults = GetAddressResults();

            Exception? generalError = null;
            foreach (ITask task in Tasks)
            {
                if (task is WriteSameAccessNodeDataTask writeTask && task.State == TaskState.Failed)
                {
                    generalError = writeTask.GetFirstException();
                    if (generalError != null)
                    {
                        break;
                    }
                }
            }

            foreach (KeyValuePair<Tea2PlusMemoryRange, Tea2PlusParameter> pair in this.addressParameters)
            {
                if (this.RangeIsOk(addressResults, pair.Key, out Exception? exception))
                {
                    nodeParameters.Add(pair.Value);
                }
                else
                {
                    // Removes the earlier error for this parameter on this node so it is reported
                    // once, with the range outcome.
                    ParameterNodeException? error = errors.SingleOrDefault(e => pair.Value.Id.Equals(e.ParameterId) && node.Id.Equals(e.NodeId));
                    if (error != null)
                    {
                        errors.Remove(error);
                    }
                    if (exception != null)
                    {
                        errors.Add(new ParameterNodeException(pair.Value.Id, node.Id, exception));
                    }
                    else
                    {
                        errors.Add(new ParameterNodeException(pair.Value.Id, node.Id, new NotExecutedException("Not executed. Examine inner exception for details.", generalError)));
                    }
                }
            }
        }

        /// <summary>
        /// True only if at least one matching result exists and every matching result is completed.
        /// With no match it returns false with a null error, and the caller then reports
        /// NotExecuted.
        /// </summary>
        private bool RangeIsOk(IList<WriteMemoryRangesTask.WriteMemoryRangesResult> result, Tea2PlusMemoryRange parameteRange, out Exception? error)
        {
            // The same limit as WriteMemoryMaxDataSize, repeated here.
            uint writeMemoryMaxDataSize = MaxSize -
                 Tea2PlusMemoryAddress.AddressByteLength -
                 Tea2PlusMemoryRange.SizeByteLength - 1;
            error = null;

            IEnumerable<WriteMemoryRangesTask.WriteMemoryRangesResult> resultToCheck;

            // A range larger than the limit was split into pieces, so the pieces inside it are
            // checked. A smaller range may sit inside a written range, so the ranges containing it
            // are checked.
            if (parameteRange.Size > writeMemoryMaxDataSize)
            {
                resultToCheck =
                    from x in result
                    where parameteRange.Contains(x.Range)
                    select x;
            }
            else
            {
                resultToCheck =
                    from x in result
                    where x.Range.Contains(parameteRange)
                    select x;
            }

            bool resultIsOk = false;
            foreach (WriteMemoryRangesTask.WriteMemoryRangesResult rmrResult in resultToCheck)
            {
                if (rmrResult.State == TaskState.Completed)
                {
                    resultIsOk = true;
                }
                else
                {
                    // A failed range without its own error is reported as a communication problem
                    // of unknown kind.
                    if (rmrResult.State == TaskState.Failed && rmrResult.Error == null)
                    {
                        error = new CommunicationException(CommunicationProblem.DontKnow);
                    }
                    else
                    {
                        error = rmrResult.Error;
                    }
                    // The first result that is not completed decides the outcome; later results
                    // are not checked.
                    return false;
                }
            }
            return resultIsOk;
        }


        /// <summary>
        /// Shared by all instances; failures are logged through it and then thrown.
        /// </summary>
        private static BothLogs log = new(new DoubleLog(typeof(NodeParameterUpdateTask)));

        /// <summary>
        /// Block size without metadata, the base of both write-size limits.
        /// </summary>
        private const uint MaxSize = 4093;
        private const byte FlashMemoryId = 1;

        private ParameterUpdateResultLevel resultLevel;
        internal Tea2PlusNode node;
        private IList<Tea2PlusParameter> parameters;
        private ParameterBindingTask? bindingTask;
        private ControlDTCSettingTask? controlDtcOffTask;
        private CoordinatedSessionControlTask? extendedSessionTask, defaultSessionTask;
        private SecurityDataTask? securityDataTask;
        /// <summary>
        /// Set only at the very end of Initiate; read by the readiness check, progress and result
        /// code to tell the two phases apart.
        /// </summary>
        private bool isInitiated = false;
        private bool abortNodeOnFirstFailure;
        private IParameterDataSource parameterSource;
        /// <summary>
        /// Readonly: also used by the binding lookup and by every write-access decision in
        /// Initiate.
        /// </summary>
        private readonly ParameterAccessType preferredAccessType;
        private IDiagnosticServices appLayer;
        private ushort sa;
        private ISecuritySource? securitySource;
        /// <summary>
        /// Filled from the security lookup just before the write tasks are built; null means no
        /// nonzero access level can be written.
        /// </summary>
        private LevelSecurityData? securities;
        private bool useKeyOffOnReset;
        private IPreProgramming preProgramming;
        private int priority;
        private Fingerprint fingerprint;
        /// <summary>
        /// The node's physical address, used for the awake check and for the extended session when
        /// no DTC control is requested.
        /// </summary>
        private ushort ta;
        private TAType taType;
        private object? reserver;
    }
}
