/*
 * Gathers identification data from the nodes behind one ECU by running subtasks in parallel.
 * Discovery tasks raise events. Each event adds a ReadDataToNodeTask that reads the DIDs chosen
 * from the requested properties. The kind of filter decides how nodes are discovered and which
 * progress tracker is used. With a name filter, a list of still-missing names shrinks as read
 * tasks complete, and Execute removes leftover busy or idle subtasks once it is empty.
 * PopProgressItems reports each finished read once. GetResult filters the nodes, adds hardware and
 * software details and returns them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.NodeRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// Task for handling a set of NodeRequests to an ECU.
    /// </summary>
    internal class NodeRequestTask : ParallelTaskSet
    {
        private static readonly BothLogs log = new(new DoubleLog(typeof(NodeRequestTask)));

        private IDiagnosticServices appLayer;
        private ushort sa;
        /// <summary>
        /// Stays null unless node name captions are requested, even if the caller passed a source;
        /// the null is then handed to every ReadDataToNodeTask.
        /// </summary>
        private INodeNameCaptionSource nodeNameCaptionSource;
        /// <summary>
        /// Stays null unless component captions are requested; GetResult also checks it for
        /// IFailureComponentDataSource.
        /// </summary>
        private IComponentCaptionDataSource componentCaptionSource;
        private IHardwareInformationSource hardwareInformationSource;
        private ISoftwareInformationSource softwareInformationSource;

        /// <summary>
        /// Filled once by SaveDids in the constructor; the same list instance is passed to each
        /// ReadDataToNodeTask.
        /// </summary>
        private readonly List<ushort> dids = new();
        /// <summary>
        /// Holds every node that got a read task; AddReadDataToNodeTask consults it so a node
        /// reported twice gets only one task.
        /// </summary>
        private readonly List<Tea2PlusNode> nodes = new();
        /// <summary>
        /// Read tasks already handled by PopProgressItems, so no finished task is reported twice.
        /// </summary>
        private readonly List<ReadDataToNodeTask> poppedTasks = new();
        /// <summary>
        /// Null unless a NodeNameFilter is used; OnSubtaskCompletion removes names from it, and
        /// Execute stops everything when it is empty.
        /// </summary>
        private List<NodeName> remainingNodesToFind;
        
        private NodeNameFilter nodeNameFilter;
        private INodeIdFilter nodeIdFilter;
        
        private FindNodesTask findNodesTask;
        /// <summary>
        /// Makes GetProgress call PartialTaskDone only once, on the first call after discovery
        /// completes.
        /// </summary>
        private bool hasReportedPartial;

        /// <summary>
        /// Get whether any filter is used.
        /// </summary>
        private bool IsAnyFilterUsed => nodeNameFilter != null || nodeIdFilter != null;

        private bool IsNoFilterUsed => !IsAnyFilterUsed;

        /// <summary>
        /// NodeRequestTask constructor.
        /// </summary>
        /// <param name="appLayer">Diagnostic Services to use for communication.</param>
        /// <param name="sa">Source address of the ECU</param>
        /// <param name="nodeNameCaptionSource">A node name caption source. Reqired if node name captions wanted in properties.</param>
        /// <param name="componentCaptionSource">A component caption source for additional file captions. Required if additional file captions wanted in properties.</param>
        /// <param name="hardwareInformationSource"/>
        /// <param name="softwareInformationSource"/>
        /// <param name="properties">A NodeRequestProperties object, which contains the wanted information.</param>
        /// <param name="nodeFilter">Filter which nodes that assigned for adding to result.</param>
        /// <param name="priority">Priority.</param>
        public NodeRequestTask(
            IDiagnosticServices appLayer,
            ushort sa,
            INodeNameCaptionSource nodeNameCaptionSource,
            IComponentCaptionDataSource componentCaptionSource,
            IHardwareInformationSource hardwareInformationSource,
            ISoftwareInformationSource softwareInformationSource,
            NodeRequestProperties properties,
            INodeRequestFilter nodeFilter,
            int priority) 
            : base(priority)
        {
            // A null properties object falls back to every property except captions and build id.
            if (properties == null)
            {
                properties = new NodeRequestProperties(NodeProperties.AllExceptCaptionsAndBuildId);
            }

            // A caption source is required only when its flag is set, so callers that want no
            // captions may pass null.
            if (AreComponentCaptionsWanted(properties))
            {
                Check.NotNull.Require(log, componentCaptionSource, nameof(componentCaptionSource));
                this.componentCaptionSource = componentCaptionSource;
            }

            if (AreNodeNameCaptionsWanted(properties)) 
            {
                Check.NotNull.Require(log, nodeNameCaptionSource, nameof(nodeNameCaptionSource));
                this.nodeNameCaptionSource = nodeNameCaptionSource;
            }
            
            this.hardwareInformationSource = hardwareInformationSource;
            this.softwareInformationSource = softwareInformationSource;
            
            this.sa               = sa;
            this.appLayer         = appLayer;
            failOnSingleFail      = false;

            // Must come before SaveDids, which checks nodeNameFilter to decide whether the node
            // name DID is read.
            AssignFilter(nodeFilter);

            SaveDids(properties);
            bool useTimeProgress = false;

            // Name filter: full discovery plus the missing-names list. Id filter: one
            // FindNodeIdTask per requested id, with time-based progress. No filter: full discovery
            // only.
            if (nodeNameFilter != null)
            {
                SetupFindNodes(priority, sa, appLayer);
                SetupTrapWhenAllNodesFound();
            }
            else if (nodeIdFilter != null)
            {
                CheckForNodes();
                useTimeProgress = true;
            }
            else
            {
                SetupFindNodes(priority, sa, appLayer);
            }

            if (useTimeProgress)
            {
                // The tracker gets P2Client times 1000, so a P2Client of 50 gives 50000.
                ProgressTracker   = new TimeProgressTracker((ulong) appLayer.GetTiming().P2Client * 1000);
            }
            else
            {
                // The tracker gets P2Client times 2, so a P2Client of 50 gives 100.
                ProgressTracker   = new PartialProgressTracker(this, (uint) (appLayer.GetTiming().P2Client * 2), 50);
            }
        }

        private void CheckForNodes()
        {
            // Cast throws InvalidCastException if any id in the filter is not a Tea2PlusNodeId.
            foreach (var node in nodeIdFilter.Nodes.Cast<Tea2PlusNodeId>())
            {
                var findNodeTask = new FindNodeIdTask(appLayer, sa, node.PhysicalAddress, 0);
                Add(findNodeTask);

                // An answer for this address feeds the same AddReadDataToNodeTask path that full
                // discovery uses.
                findNodeTask.NodeAnswerEvent += AddReadDataToNodeTask;
            }
        }

        private void SetupTrapWhenAllNodesFound()
        {
            // Copied so that removing found names never changes the filter's own list.
            remainingNodesToFind = new List<NodeName>(nodeNameFilter.NodeNames);
        }

        private void SetupFindNodes(int priority, ushort sa, IDiagnosticServices appLayer)
        {
            findNodesTask = new FindNodesTask(appLayer, sa, priority);
            Add(findNodesTask);

            findNodesTask.NewNodeEvent += AddReadDataToNodeTask;
        }

        private void AssignFilter(INodeRequestFilter nodeFilter)
        {
            // The two casts are independent, so a filter of neither type leaves both fields null
            // and is treated as no filter.
            nodeNameFilter = nodeFilter as NodeNameFilter;
            nodeIdFilter   = nodeFilter as INodeIdFilter;
        }

        /// <summary>
        /// Execute the Task. Is Supposed to be called when the task start (or new task start if more than one task).
        /// </summary>
        public override void Execute()
        {
            // Once every requested name has a completed read task, the base step is skipped and
            // the remaining work is cancelled.
            if (nodeNameFilter != null && AreAllNodesFound())
            {
                return;
            }

            base.Execute();
        }

        private bool AreAllNodesFound()
        {
            if (remainingNodesToFind.Count == 0)
            {
                RemoveAllRemainingTasks();
                return true;
            }

            return false;
        }

        private void RemoveAllRemainingTasks()
        {
            // Unsubscribes first, so discovery cannot add new read tasks while the others are
            // being removed.
            UnregisterAsReceiverOfNewNodeEvents();

            // Matching tasks are collected first and removed in a second loop, because Tasks is
            // not changed while it is being enumerated.
            var tasksToRemove = new Collection<ITask>();
            foreach (var task in Tasks)
            {
                // Only busy or idle tasks are removed. Completed and failed ones stay so that
                // GetResult can still read their nodes and exceptions.
                if ((task.State == TaskState.Busy) ||
                    (task.State == TaskState.Idle))
                    tasksToRemove.Add(task);
            }

            foreach (var task in tasksToRemove)
            {
                Tasks.Remove(task);
                task.Dispose();
            }
        }

        private void UnregisterAsReceiverOfNewNodeEvents()
        {
            // SingleOrDefault gives null in the id-filter path, which has no FindNodesTask. It
            // throws if more than one is present.
            var findNodesTask = TasksOfType<FindNodesTask>().SingleOrDefault();
            if (findNodesTask != null)
            {
                findNodesTask.NewNodeEvent -= AddReadDataToNodeTask;
            }
        }

        private void AddReadDataToNodeTask(Tea2PlusNodeId nodeId)
        {
            var node = new Tea2PlusNode(nodeId);
            // Duplicate detection relies on Tea2PlusNode equality, because a new node object is
            // built for every event.
            if (nodes.Contains(node))
            {
                return;
            }

            nodes.Add(node);

            // Each read task inherits this set's TimeMonitor and Priority.
            var task = new ReadDataToNodeTask(appLayer, sa, node, dids, nodeNameCaptionSource, componentCaptionSource, Priority) { TimeMonitor = TimeMonitor};
            task.CompletionEvent += OnSubtaskCompletion;
            Add(task);
        }

        private void OnSubtaskCompletion(ITask completingTask)
        {
            // A completed read removes its node name whether or not the node answered. Remove
            // drops only the first matching entry.
            if (completingTask is ReadDataToNodeTask task && (remainingNodesToFind != null))
            {
                remainingNodesToFind.Remove(task.Node.NodeName);
            }
        }

        private IEnumerable<Tea2PlusNode> GetFoundNodes()
        {
            // In the id-filter path every node comes from a requested id, so all are returned,
            // including nodes that did not respond.
            if (nodeIdFilter != null) return nodes;

            // Here a filter can only be a name filter; only nodes whose read task completed with a
            // response are kept.
            return IsAnyFilterUsed ? nodes.Where(WasNodeFound) : nodes;
        }

        public bool WasNodeFound(Tea2PlusNode node)
        {
            // Returns false when no read task exists for the id. It throws if two read tasks share
            // one id.
            var task = TasksOfType<ReadDataToNodeTask>().SingleOrDefault(t => t.Node.Id.Equals(node.Id));
            return task is { State: TaskState.Completed, HasNodeResponded: true };
        }

        private static bool AreNodeNameCaptionsWanted(NodeRequestProperties properties) => 
            properties.HasFlag(NodeProperties.NodeNameCaption);

        private static bool AreComponentCaptionsWanted(NodeRequestProperties properties) => 
            properties.HasFlag(NodeProperties.ComponentCaptions);

        /// <summary>
        /// Each id goes through AddReadDataToNodeTask, so duplicates are skipped.
        /// </summary>
        private void AddReadDataToNodeTasks(IEnumerable<Tea2PlusNodeId> nodeIds)
        {
            foreach (var nodeId in nodeIds)
            {
                AddReadDataToNodeTask(nodeId);
            }
        }

        private void SaveDids(NodeRequestProperties properties)
        {
            if (properties.HasFlag(NodeProperties.SoftwareComponents))
            {
                AddDid(DataIdentifier.applicationSoftwareIdentification);
            }

            if (properties.HasFlag(NodeProperties.DataComponents))
            {
                AddDid(DataIdentifier.applicationDataIdentification);
            }

            if (properties.HasFlag(NodeProperties.VIN))
            {
                AddDid(DataIdentifier.VIN);
            }

            if (properties.HasFlag(NodeProperties.ChassisId))
            {
                AddDid(DataIdentifier.chassisIdentification);
            }

            // The name DID is also read whenever a name filter is active, so names can be matched
            // even if they were not asked for.
            if (properties.HasFlag(NodeProperties.NodeName) || nodeNameFilter != null)
            {
                AddDid(DataIdentifier.systemNameOrEngineTypeDataIdentification);
            }

            if (properties.HasFlag(NodeProperties.BuildId))
            {
                AddDid(DataIdentifier.buildId);
            }
        }

        private void AddDid(DataIdentifier did)
        {
            // The enum value is stored as the raw 16-bit identifier.
            dids.Add((ushort) did);
        }

        /// <summary>
        /// Returns progress of the task.
        /// </summary>
        /// <returns>Progress result.</returns>
        public override Progress GetProgress()
        {
            // In the id-filter path findNodesTask is null, so the partial report never happens.
            if (findNodesTask is { State: TaskState.Completed } && !hasReportedPartial)
            {
                hasReportedPartial = true;
                if (ProgressTracker is PartialProgressTracker tracker)
                {
                    tracker.PartialTaskDone(this);
                }
            }
            return new Progress((int)GetProgressPercentage());
        }

        /// <summary>
        /// Returns result.
        /// </summary>
        /// <returns>Null if task not completed, else result.</returns>
        public NodeResults GetResult()
        {
            // A CommunicationException in any subtask is rethrown before the task's own state is
            // checked, even if the set completed.
            foreach (var task in Tasks)
            {
                if (task.Exception is CommunicationException ce)
                {
                    throw ce;
                }
            }

            // A failed state throws the set's first recorded exception.
            if (State == TaskState.Failed)
            {
                var ex = GetFirstException();
                AssertNotNull(ex);
                throw ex;
            }

            if (State != TaskState.Completed)
                return null;

            IEnumerable<Tea2PlusNode> result;

            // Name filter: found nodes whose name is in the filter. Otherwise the found nodes are
            // also given to the failure component source, with a default first argument.
            if (nodeNameFilter != null)
            {
                result = GetFoundRequestedNodes();
            }
            else
            {
                result = GetFoundNodes();
                var nodeList = new List<Tea2PlusNode>();
                foreach (var node in result)
                {
                    nodeList.Add(node);
                }
                if (componentCaptionSource is IFailureComponentDataSource failureComponentDataSource)
                    failureComponentDataSource.GetFailureComponentDictionary(default, nodeList);
            }

            // The result is still a lazy query; the node objects are updated here before ToList
            // builds the final list.
            AssignComponentInfoToNodesNotAlreadyAssigned(result);

            return new NodeResults(result.ToList());
        }

        private void AssignComponentInfoToNodesNotAlreadyAssigned(IEnumerable<Tea2PlusNode> result)
        {
            foreach (var node in result)
            {
                AssignComponentInformation(node);
            }
        }

        private void AssignComponentInformation(Tea2PlusNode node)
        {
            AssignHardwareInformationNew(node);
            AssignSoftwareInformation(node);
        }

        private void AssignSoftwareInformation(Tea2PlusNode node)
        {
            if (softwareInformationSource == null)
            {
                return;
            }

            // The software information key is the part number of the single MSW module. More than
            // one MSW module throws.
            var  msw = node.Identification.SoftwareComponents?.SingleOrDefault(c => c.ModuleType == ModuleType.MSW);
            if (msw != null)
            {
                AssignSoftwareInformation(node, msw.PartNumber);
            }
        }

        private void AssignHardwareInformationNew(Tea2PlusNode node)
        {
            if (hardwareInformationSource == null)
            {
                return;
            }

            // The PBL part number is preferred for hardware information.
            var pbl = node.Identification.SoftwareComponents?.SingleOrDefault(c => c.ModuleType == ModuleType.PBL);
            if (pbl != null)
            {
                AssignHardwareInformation(node, pbl.PartNumber);
            }
            // The as cast yields null for other hardware component types, which skips the main
            // hardware part.
            var main = (node.Identification.HardwareComponents as Tea2PlusHardwareComponents)?.Components.SingleOrDefault(c => c.ModuleType == ModuleType.MainHW);
            if (main != null)
            {
                // Main hardware supplies hardware information only when no PBL exists, but it
                // always supplies the assembly.
                if (pbl == null)
                {
                    AssignHardwareInformation(node, main.PartNumber);
                }
                AssignAssembly(node, main.PartNumber);
            }
        }
        private void AssignAssembly (Tea2PlusNode node, string partnumber)
        {
            // Assembly is set to whatever the source returns for the main hardware part number.
            node.Assembly = hardwareInformationSource.GetAssembly(partnumber); 
        }
        private void AssignHardwareInformation(Tea2PlusNode node, string partnumber)
        {
            // A null lookup leaves reset times and DoIP support unchanged.
            var hwInfo = hardwareInformationSource.GetHardwareOrPblInformation(partnumber);
            if (hwInfo != null)
            {
                node.MaximumResetTimes = hwInfo.MaximumResetTimes;
                node.Capabilities.IsDoipSupported = hwInfo.IsDoipSupported;
            }
        }

        private void AssignSoftwareInformation(Tea2PlusNode node, string partnumber)
        {
            // Only called after softwareInformationSource was checked for null.
            var swInfo = softwareInformationSource.GetSoftwareInformation(partnumber);
            if (swInfo != null)
            {
                // Only the VAP version is copied from the software information.
                node.Capabilities.MswVapVersion = swInfo.VapVersion;
            }
        }

        /// <summary>
        /// Restricts the responding nodes to those whose name the filter lists.
        /// </summary>
        private IEnumerable<Tea2PlusNode> GetFoundRequestedNodes() => 
            GetFoundNodes().Where(node => nodeNameFilter.NodeNames.Contains(node.NodeName));

        /// <summary>
        /// Pops completed tasks by returning result and removing completed tasks.
        /// </summary>
        /// <returns>Popped results.</returns>
        public override object PopProgressItems()
        {
            // Holding the lock keeps concurrent pops from reporting the same read task twice.
            using (Lock.EnterScope())
            {
                var readyNodes = new List<INode>();
                foreach (var readTask in TasksOfType<ReadDataToNodeTask>())
                {
                    if (readTask.IsDone() && !poppedTasks.Contains(readTask))
                    {
                        var node = readTask.Node;
                        // With an id filter, only nodes that responded are reported. With a name
                        // filter, only requested names are reported.
                        if (IsNoFilterUsed || IsWantedNodeId(node) || IsWantedNodeName(node))
                        {
                            readyNodes.Add(node);
                        }

                        // A done task is marked as popped even if its node was filtered out, so it
                        // is never looked at again.
                        poppedTasks.Add(readTask);
                    }
                }

                // Returns null rather than an empty list when no new node is ready.
                if (readyNodes.Count == 0)
                {
                    return null;
                }

                return readyNodes;
            }
        }

        private bool IsWantedNodeName(Tea2PlusNode node) => 
            nodeNameFilter != null && nodeNameFilter.NodeNames.Contains(node.NodeName);

        private bool IsWantedNodeId(Tea2PlusNode node) => 
            nodeIdFilter != null && WasNodeFound(node);
    }
}
