using System;
using System.Collections.Generic;

using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using ReadDTCInformation = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// ISO 14229-1: 0x19 Read Diagnostic Trouble Code Information
    /// </summary>
    internal abstract class ReportDtcTask : ReadDtcInformationTask
    {
        /// <summary>
        /// Synchronizes access to the fault lists.
        /// </summary>
        protected System.Threading.Lock FaultsSync { get; } = new();

        /// <summary>
        /// DTCs stored on any of the nodes (Tea2PlusFault).
        /// </summary>
        private IList<Tea2PlusFault> faults = new List<Tea2PlusFault>();

        /// <summary>
        /// DTCs stored on any of the nodes (Tea2PlusFault) added last time.
        /// </summary>
        private IList<Tea2PlusFault> newFaults = new List<Tea2PlusFault>();

        /// <summary>
        /// DTCs stored on any of the nodes (Tea2PlusFault), progress, since last time checked.
        /// </summary>
        private IList<Tea2PlusFault> newProgress = new List<Tea2PlusFault>();

        /// <summary>
        /// Status callback. 
        /// </summary>
        internal Action<ITask> feedback;

        /// <summary>
        /// ISO 14229-1: 0x19 Read Diagnostic Trouble Code Information
        /// Constructor without feedback.
        /// </summary>
        /// <param name="appLayer"></param>
        /// <param name="parameters"></param>
        /// <param name="priority">Lower number means higher priority. See the <see cref="TaskPriority"/> class.</param>
        internal ReportDtcTask(IDiagnosticServices appLayer, ReadDTCInformation.RequestParams parameters, int priority)
            : base(appLayer, parameters, priority)
        {
            this.feedback = null;
        }

        /// <summary>
        /// Constructor with feedback.
        /// </summary>
        /// <param name="appLayer"></param>
        /// <param name="parameters"></param>
        /// <param name="feedback"></param>
        /// <param name="priority">Lower number means higher priority. See the <see cref="TaskPriority"/> class.</param>
        internal ReportDtcTask(IDiagnosticServices appLayer, ReadDTCInformation.RequestParams parameters, Action<ITask> feedback, int priority)
            : base(appLayer, parameters, priority)
        {
            this.feedback = feedback;
        }

        /// <summary>
        /// See base class.
        /// </summary>
        /// <returns></returns>
        public override object PopProgressItems()
        {
            // Takes the lock so a confirm arriving on another thread cannot add to newProgress
            // while it is being copied and cleared.
            using var scope = FaultsSync.EnterScope();

            // Returns null rather than an empty list when nothing new arrived, so callers must
            // check for null.
            if (this.newProgress.Count > 0)
            {
                // The copy is typed as IFault so the caller gets its own list, which the Clear
                // below does not touch.
                IList<IFault> newItems = new List<IFault>();
                foreach (var newFault in this.newProgress)
                {
                    newItems.Add(newFault);
                }

                this.newProgress.Clear();

                return newItems;
            }

            return null;
        }

        /// <summary>
        /// See base class.
        /// </summary>
        protected override bool HandleConfirm(BaseConfirmParams parameters)
        {
            // Check for special parameter returned from classes that
            // doens't follow the documented specification (DCM-14).
            if (parameters is UserDefMemoryDTCByStatusMaskConfirmParams userDefinedParams)
            {
                // Such responses carry the same DTC-and-status records, so they are fed into the
                // same fault lists as the standard confirm.
                return HandleUserDefinedConfirm(userDefinedParams);
            }

            // Any other confirm type must be DtcAndStatusConfirmParams; the check below reports a
            // failed cast through the log.
            DtcAndStatusConfirmParams specifics = parameters as DtcAndStatusConfirmParams;
            Check.CastNotNull.Require(log, specifics, "DtcAndStatusConfirmParams", "parameters");

            // The responding node is taken from the source address of the reply, so one broadcast
            // request can yield faults from many nodes.
            Tea2PlusNodeId nodeId = new Tea2PlusNodeId(specifics.AddressInfo.SA);
            DTCandStatus[] dtcAndStatus = specifics.DTCandStatusRecord;
            return AddFaults(nodeId, dtcAndStatus);
        }

        private bool HandleUserDefinedConfirm(UserDefMemoryDTCByStatusMaskConfirmParams specifics)
        {
            Check.CastNotNull.Require(log, specifics, "UserDefMemoryDTCByStatusMaskConfirmParams", "parameters");

            Tea2PlusNodeId nodeId = new Tea2PlusNodeId(specifics.AddressInfo.SA);
            DTCandStatus[] dtcAndStatus = specifics.DTCandStatusRecord;
            return AddFaults(nodeId, dtcAndStatus);
        }
        /// <summary>
        /// ISO 14229-1: 0x19 Read Diagnostic Trouble Code Information
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="dtcAndStatus"></param>
        private bool AddFaults(Tea2PlusNodeId nodeId, DTCandStatus[] dtcAndStatus)
        {
            // A null record array adds no faults and triggers no feedback, yet the confirm still
            // counts as handled.
            if (dtcAndStatus != null)
            {
                // All entries of one response are added under a single lock, so a reader sees
                // either none or all of them.
                using var scope = FaultsSync.EnterScope();

                foreach (var dtcAndStatusEntry in dtcAndStatus)
                {
                    Tea2PlusFault newFault = new Tea2PlusFault(nodeId, dtcAndStatusEntry.DTC, dtcAndStatusEntry.statusOfDtc);
                    AddFault(newFault);
                }

                // Feedback is raised once per response, not once per fault, and runs while the
                // lock is still held.
                Feedback();
            }
            return true;
        }

        /// <summary>
        /// Get saved faults from all nodes, from request to now.
        /// </summary>
        /// <param name="faults"></param>
        internal void GetFaults(IList<IFault> faults)
        {
            // Appends to the caller's list rather than replacing it, so existing items in that
            // list are kept.
            using var scope = FaultsSync.EnterScope();

            foreach (var tea2PlusFault in this.faults)
            {
                faults.Add(tea2PlusFault);
            }
        }

        /// <summary>
        /// Get the saved faults grouped by node.
        /// </summary>
        public IDictionary<Tea2PlusNodeId, IList<Tea2PlusFault>> GetResult()
        {
            // Faults keep their arrival order within each node's list.
            Dictionary<Tea2PlusNodeId, IList<Tea2PlusFault>> faultListForEachNodeId = new Dictionary<Tea2PlusNodeId, IList<Tea2PlusFault>>();
            foreach (Tea2PlusFault fault in faults)
            {
                if (!faultListForEachNodeId.TryGetValue(fault.NodeId, out var faultList))
                {
                    faultList = new List<Tea2PlusFault>();
                    faultListForEachNodeId.Add(fault.NodeId, faultList);
                }
                faultList.Add(fault);
            }
            return faultListForEachNodeId;
        }

        /// <summary>
        /// Get all DTCs received far since last time checked, and reset the list of new DTCs.
        /// </summary>
        /// <returns></returns>
        internal IList<Tea2PlusFault> PopFaults()
        {
            IList<Tea2PlusFault> newItems = new List<Tea2PlusFault>();

            // The copy and the Clear happen under one lock, so no fault is lost or returned twice
            // between two calls.
            using var scope = FaultsSync.EnterScope();

            foreach (Tea2PlusFault newFault in this.newFaults)
            {
                newItems.Add(newFault);
            }

            this.newFaults.Clear();

            return newItems;
        }

        /// <summary>
        /// Feedback action.
        /// </summary>
        protected void Feedback()
        {
            if (this.feedback != null)
            {
                this.feedback.Invoke(this);
            }
        }

        /// <summary>
        /// Add a fault sent by a node.
        /// </summary>
        protected void AddFault(Tea2PlusFault fault)
        {
            // Each fault goes into all three lists: faults keeps everything, while newFaults and
            // newProgress are drained separately by PopFaults and PopProgressItems.
            this.faults.Add(fault);
            this.newFaults.Add(fault);
            this.newProgress.Add(fault);
        }

        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly BothLogs log = new(new DoubleLog(typeof(ReportDtcTask)));
    }
}
