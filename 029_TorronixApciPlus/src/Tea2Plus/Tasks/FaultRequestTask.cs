/*
 * Reads the faults of one node or of every node in a vehicle as a sequence of steps. The first
 * step is a parallel set holding one shielded NodeFaultRequestTask per node, or per node address
 * named by a DOID filter, plus an optional status-caption task. When snapshot texts are to be
 * translated, two more steps follow: a Cliff that collects parameter texts into a shared list,
 * then a TranslationTask over that list. GetResult and PopProgressItems gather the node results,
 * attach the shared status captions, and throw only when every node task failed. Popped node tasks
 * are remembered so that each node's faults are handed out once.
 */
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Dtc = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.Dtc;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Commands.Fault;
using Tea2PlusFault = Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusFault;
using IFaultFilter = Torronix.ApciPlus.Architecture.Commands.Fault.IFaultFilter;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.Entities;
using ITextDataSource = Torronix.ApciPlus.Architecture.ITextDataSource;
using IParameterDataSource = Torronix.ApciPlus.Architecture.ValueRecord.IParameterDataSource;
using TextPropertyValue = Torronix.ApciPlus.Tea2Plus.ValueRecord.TextPropertyValue;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Error;
using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class FaultRequestTask : SequentialTaskSet
    {
        private DtcStatusCaptionsTask statusCaptionTask;
        private ParallelTaskSet parallelTask;
        /// <summary>
        /// Node tasks whose faults PopProgressItems has already returned. A task is added even when
        /// its result threw, so it is not tried again.
        /// </summary>
        private IList<NodeFaultRequestTask> poppedNodeTasks = new List<NodeFaultRequestTask>();
        /// <summary>
        /// The TranslationTask gets this same list instance at construction. GetTexts therefore
        /// clears and refills it in place, so the translation step sees the collected texts.
        /// </summary>
        private List<TextPropertyValue> textsForTranslation = new List<TextPropertyValue>();

        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(FaultRequestTask)));


        /// <summary>
        /// Wraps the single node in a vehicle through ToVehicle. A null node gives a null vehicle,
        /// and then no per-node tasks are created unless a DOID filter supplies addresses.
        /// </summary>
        public FaultRequestTask(
            IDiagnosticServices appLayer,
            ushort sa,
            Tea2PlusFaultProperties properties,
            Tea2PlusNode node,
            IFaultFilter filter,
            IDtcDataSource dtcDataSource,
            IFailureComponentDataSource failureComponentDataSource, 
            IParameterDataSource parameterDataSource,
            ITextDataSource textDataSource,
            int priority,
            bool isUsingScriptBuilderHash,
            bool requestUserDefinedDtc,
            List<byte[]> hashLookup
            )
            : this(
            appLayer,
            sa,
            properties,
            ToVehicle(node),
            filter,
            dtcDataSource,
            failureComponentDataSource,
            parameterDataSource,
            textDataSource, 
            priority,
            isUsingScriptBuilderHash,
            requestUserDefinedDtc,
            hashLookup)
        {
        }

        public FaultRequestTask(
            IDiagnosticServices appLayer,
            ushort sa,
            Tea2PlusFaultProperties properties,
            IVehicle vehicle,
            IFaultFilter filter,
            IDtcDataSource dtcDataSource,
            IFailureComponentDataSource failureComponentDataSource,
            IParameterDataSource parameterDataSource,
            ITextDataSource textDataSource,
            int priority,
            bool isUsingScriptBuilderHash,
            bool requestUserDefinedDtc,
            List<byte[]> hashLookup
        ) : base(priority)
        {
            parallelTask = new ParallelTaskSet(true, priority);
            // Defaults to 1 so the tracker range is never zero without a vehicle. With 3 nodes the
            // range is 300 units.
            int nNodes = 1;
            if (vehicle != null && vehicle.Nodes != null)
            {
                nNodes = vehicle.Nodes.Count;
            }
            ProgressTracker = new PartialProgressTracker(this, (uint)100 * (uint)nNodes, 20);
            Add(parallelTask);

            // The status-byte flag is stripped from the properties passed to the node tasks.
            // Instead, the captions are fetched once by DtcStatusCaptionsTask and attached to
            // every fault afterwards.
            bool execStatustextLookup = (properties.Flags & FaultProperty.StatusByteTranslatedTexts) != 0;
            if (execStatustextLookup)
            {
                properties = RemoveFlag(properties, FaultProperty.StatusByteTranslatedTexts);
            }

            //Create request hierarchy
            if (filter is DoidFilter)
            {
                // The dictionary maps node addresses to DTC lists. Each entry gets its own node
                // task, filtered to just those DTCs and with hash lookup turned off.
                DoidFilter doidFilter = (DoidFilter)filter;
                var failureComponentDictionary = failureComponentDataSource.GetFailureComponentDictionary(doidFilter,  vehicle ==null? null: vehicle.Nodes.Cast<Tea2PlusNode>().ToList());

                foreach (var dtcn in failureComponentDictionary)
                {
                    // Single throws when no node, or more than one node, has the entry's physical
                    // address. With a null vehicle, node is null.
                    INode node = (vehicle            ?.Nodes)?.Single((x) => ((Tea2PlusNodeId)x.Id).PhysicalAddress.Equals((ushort)dtcn.Key)); 

                    Shield<NodeFaultRequestTask> fromTask = new Shield<NodeFaultRequestTask>(
                        new NodeFaultRequestTask(
                        appLayer,
                        sa,
                        properties,
                        (Tea2PlusNode)node,
                        new DtcFilter(dtcn.Value),
                        dtcDataSource,
                        failureComponentDataSource,
                        parameterDataSource,
                        priority,
                        false,
                        requestUserDefinedDtc,
                        hashLookup: null,
                        ProgressTracker as PartialProgressTracker
                        ));

                    parallelTask.Add(fromTask);
                }
            }
            else
            {
                // Non-Tea2PlusNode entries are dropped by OfType. A null vehicle or node list
                // gives an empty list, and so no node tasks.
                foreach (var node in vehicle?.Nodes != null ? vehicle.Nodes.OfType<Tea2PlusNode>().ToList() : new List<Tea2PlusNode>())
                {
                    Shield<NodeFaultRequestTask> fromTask = new Shield<NodeFaultRequestTask>(
                        new NodeFaultRequestTask(
                        appLayer,
                        sa,
                        properties,
                        node as Tea2PlusNode,
                        filter,
                        dtcDataSource,
                        failureComponentDataSource,
                        parameterDataSource,
                        priority,
                        isUsingScriptBuilderHash,
                        requestUserDefinedDtc,
                        hashLookup,
                        ProgressTracker as PartialProgressTracker
                        ));

                    parallelTask.Add(fromTask);
                }
            }
           

            if (execStatustextLookup)
            {
                // Runs alongside the node tasks inside the parallel set, so the captions are
                // fetched while the faults are read.
                statusCaptionTask = new DtcStatusCaptionsTask(dtcDataSource, priority);
                parallelTask.Add(statusCaptionTask);
            }
                

            // The snapshot flag is untouched by RemoveFlag. Because this set is sequential, the
            // Cliff runs only after the parallel step, so the ParameterDefinitionTask results
            // exist when GetTexts reads them.
            if ((properties.Flags & FaultProperty.SnapshotDataTranslatedTexts) != 0)
            {
                Cliff getTexts = new Cliff(this, GetTexts);
                Add(getTexts);

                Add(new TranslationTask(textDataSource, textsForTranslation, priority));
            }

        }

        private static Tea2PlusFaultProperties RemoveFlag(Tea2PlusFaultProperties properties, FaultProperty flag)
        {
            // Clears only the given bit and copies the other settings unchanged. For example, the
            // flags StatusByteTranslatedTexts | SnapshotDataTranslatedTexts become just
            // SnapshotDataTranslatedTexts.
            return new Tea2PlusFaultProperties(properties.Flags & ~flag, properties.DtcFormat, properties.SnapshotRecordNumber, properties.ExtendedDataRecordNumber);
        }





        private void GetTexts()
        {
            textsForTranslation.Clear();
            // Only exact ParameterDefinitionTask instances are used, because GetType equality
            // excludes subclasses. Each parameter adds its definition texts, caption and
            // description.
            foreach (Shield<NodeFaultRequestTask> shield in parallelTask.Tasks.Where((t) => t is Shield<NodeFaultRequestTask>))
            {
                foreach (ParameterDefinitionTask task in shield.Shielded.Tasks.Where((x) => x.GetType() == typeof(ParameterDefinitionTask)).Cast<ParameterDefinitionTask>())
                {
                    IDictionary<string, IParameterMetadata> results = task.GetResult();
                    foreach (var param in results)
                    {
                        textsForTranslation.AddRange(param.Value.Definition.Texts);
                        textsForTranslation.Add(param.Value.Presentation.Caption);
                        textsForTranslation.Add(param.Value.Presentation.Description);
                    }

                }
            }
        }

        /// <summary>
        /// Returns null while the task is still running and rethrows when it failed. A throwing
        /// node is recorded as a FaultException with its node id, and the other nodes are still
        /// collected.
        /// </summary>
        public FaultResults GetResult()
        {
            if (!ValidateTaskCompleted())
            {
                return null;
            }

            List<Tea2PlusFault> faults = new List<Tea2PlusFault>();
            List<FaultException> nodesFaultExceptions = new List<FaultException>();
            Exception lastException = null;
            int nFailedTasks  = 0;
            IEnumerable<ITask> nodeTasks = parallelTask.Tasks.Where((t) => t is Shield<NodeFaultRequestTask>);
            int nTotalTasks = nodeTasks.Count();
            foreach (Shield<NodeFaultRequestTask> shield in nodeTasks)
            {
                var task = shield.Shielded;
                List<FaultException> retrievalFaultExceptions = new List<FaultException>();

                try
                {
                    faults.AddRange(task.GetResult(out retrievalFaultExceptions));
                }
               
                catch (Exception ex)
                {
                    nFailedTasks++;
                    lastException = ex;
                    nodesFaultExceptions.Add(new FaultException(task.NodeId, null, lastException));
                }

                nodesFaultExceptions.AddRange(retrievalFaultExceptions);
            }
            //If all nodes failed, throw last error. Else, return status of failed nodes in retrieval faults.
            if (nTotalTasks != 0 && nFailedTasks >= nTotalTasks)
            {
                // The last exception raised is the one rethrown, and it is also logged.
                throw log.Error(lastException);
            }
            AddStatusCaptions(faults);
            return new FaultResults(faults, nodesFaultExceptions);
        }

        public override Progress GetProgress()
        {
            return new Progress((int)GetProgressPercentage());
        }

        public override object PopProgressItems()
        {
            // Nothing is popped until the captions are ready, so every popped fault can get its
            // status captions.
            if (statusCaptionTask != null && statusCaptionTask.State != TaskState.Completed)
            {
                return null;
            }

            List<Tea2PlusFault> faults = new List<Tea2PlusFault>();
            int nFailedTasks = 0;
            Iso14229NegativeResponseException lastException = null;
            IEnumerable<ITask> nodeTasks = parallelTask.Tasks.Where((t) => t is Shield<NodeFaultRequestTask>);
            int nTasks = nodeTasks.Count();
            foreach (Shield<NodeFaultRequestTask> shield in nodeTasks)
            {
                var task = shield.Shielded;
                // Only completed node tasks not yet popped are read. A task still running is
                // picked up by a later call.
                if (task.State == TaskState.Completed && !poppedNodeTasks.Contains(task))
                {
                    try
                    {
                        faults.AddRange(task.GetResult(out List<FaultException> retrievalFaultExceptions));
                    }
                    catch (Iso14229NegativeResponseException ex)
                    {
                        nFailedTasks++;
                        lastException = ex;
                    }
                    poppedNodeTasks.Add(task);
                }
            }

            //If all nodes failed, throw last error
            if (nTasks != 0 && nFailedTasks >= nTasks)
            {
                throw log.Error(lastException);
            }

            AddStatusCaptions(faults);
            if (faults.Count > 0)
            {
                return faults.Cast<IFault>().ToList();
            }

            return null;
        }
       

        private void AddStatusCaptions(IEnumerable<Tea2PlusFault> faults)
        {
            //Only set captions if there were any statusbytes in use
            if (statusCaptionTask != null) 
            {
                // The same dictionary instance is assigned to every fault.
                IDictionary<DtcStatusByte, string> statusBitCaptions = statusCaptionTask.StatusCaptions;
                foreach (Tea2PlusFault fault in faults)
                {
                    fault.DtcStatusByteCaptions = statusBitCaptions;
                    fault.DtcStatusByteCaptionsAreTextsTranslated = true;
                }
            }

        }

        /// <summary>
        /// Rethrows the first recorded exception when the task failed. Otherwise it returns true
        /// only for Completed, and false for any other state.
        /// </summary>
        private bool ValidateTaskCompleted()
        {
            if (State == TaskState.Failed)
            {
                var exception = GetFirstException();
                Check.NotNull.Assert(log, exception, "Task failed but there is no exception.");
                throw exception;
            }

            return (State == TaskState.Completed);
        }


        /// <summary>
        /// Builds a one-node vehicle, so the vehicle-based constructor handles the single-node
        /// case. A null node yields null.
        /// </summary>
        private static IVehicle ToVehicle(INode node)
        {
            if (node != null)
            {
                Vehicle vehicle = new Vehicle();
                vehicle.Nodes.Add(node);
                return vehicle;
            }
            return null;
        }
    }
}
