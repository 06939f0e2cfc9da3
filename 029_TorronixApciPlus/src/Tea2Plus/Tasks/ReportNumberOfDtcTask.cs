using System;
using System.Collections.Generic;

using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities;
using ReadDTCInformation = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// ISO 14229-1: 0x19 Read Diagnostic Trouble Code Information
    /// </summary>
    /// <remarks>
    /// Section 7.6 and Annex F in ISO 14229-1, 2006.
    /// 
    /// Test info (VIDA with VCADS pro and Peak).
    ///  SA 0xFE, TA 0xF1, 0xFE returns DTC's for TCM.
    ///  SA 0xFE, TA 0xD8, 0xFE returns DTC's for EMS.
    ///  SA 0xF1, TA 0xD8, 0xF1 works fine. Same here 0xF1 returns DTC's for TCM.
    ///  
    ///  SA 0xF1, TA 0xFF(Tester Present), 0xF1, using diagnostic projection. Returns an error. There is no facility for tester present.
    /// </remarks>
    internal abstract class ReportNumberOfDtcTask : ReadDtcInformationTask
    {
        /// <summary>
        /// One count reply from one node: the availability mask, the DTC format and the number of
        /// matching DTCs.
        /// </summary>
        internal struct Entry
        {
            internal Tea2PlusNodeId nodeId;
            internal byte dtcStatusAvailabilityMask;
            internal Byte dtcFormatIdentifier;
            internal ushort dtcCount;
            
            internal Entry(Tea2PlusNodeId nodeId, byte dtcStatusAvailabilityMask, Byte dtcFormatIdentifier, ushort dtcCount)
            {
                this.nodeId = nodeId;
                this.dtcStatusAvailabilityMask = dtcStatusAvailabilityMask;
                this.dtcFormatIdentifier = dtcFormatIdentifier;
                this.dtcCount = dtcCount;
            }
        }

        /// <summary>
        /// Status callback. 
        /// </summary>
        private Action<ITask> feedback;

        /// <summary>
        /// Synchronizes access to the entry lists.
        /// </summary>
        private readonly System.Threading.Lock _syncObject = new();

        /// <summary>
        /// Entries stored.
        /// </summary>
        private IList<Entry> entries = new List<Entry>();

        /// <summary>
        /// Entries stored, progress, since last time checked.
        /// </summary>
        private IList<Entry> newEntries = new List<Entry>();

        /// <summary>
        /// ISO 14229-1: 0x19 Read Diagnostic Trouble Code Information
        /// Constructor without feedback.
        /// </summary>
        /// <param name="appLayer"></param>
        /// <param name="parameters"></param>
        /// <param name="priority">Lower number means higher priority. See the <see cref="TaskPriority"/> class.</param>
        internal ReportNumberOfDtcTask(IDiagnosticServices appLayer, ReadDTCInformation.RequestParams parameters, int priority)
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
        internal ReportNumberOfDtcTask(IDiagnosticServices appLayer, ReadDTCInformation.RequestParams parameters, Action<ITask> feedback, int priority)
            : base(appLayer, parameters, priority)
        {
            this.feedback = feedback;
        }

        /// <summary>
        /// See base class.
        /// </summary>
        protected override bool HandleConfirm(BaseConfirmParams parameters)
        {
            // Confirms of any other type are ignored but still reported as handled.
            NumberOfDTCConfirmParams numberOfDtcParameters = parameters as NumberOfDTCConfirmParams;
            if (numberOfDtcParameters != null)
            {
                // The node is taken from the source address of the reply, so replies from several
                // nodes become separate entries.
                Tea2PlusNodeId nodeId = new Tea2PlusNodeId(numberOfDtcParameters.AddressInfo.SA);
                // The entry is added and feedback raised under the lock, so the callback sees the
                // entry already stored.
                using (_syncObject.EnterScope())
                {
                    Entry entry = new Entry(nodeId, numberOfDtcParameters.DTCStatusAvailabilityMask, numberOfDtcParameters.DTCFormatIdentifier, numberOfDtcParameters.DTCCount);
                    AddEntry(entry);
                    Feedback();
                }
            }
            return true;
        }

        /// <summary>
        /// Get the stored entries per node.
        /// </summary>
        public IDictionary<Tea2PlusNodeId, NumberOfDtcResult> GetResult()
        {
            Dictionary<Tea2PlusNodeId, NumberOfDtcResult> result = new();
            // Keys are node ids, so each node is expected to report only once.
            foreach (var entry in entries)
            {
                result.Add(entry.nodeId, new NumberOfDtcResult { DtcStatusAvailabilityMask = entry.dtcStatusAvailabilityMask, DtcFormatIdentifier = entry.dtcFormatIdentifier, DtcCount = entry.dtcCount });
            }
            return result;
        }

        /// <summary>
        /// Appends a snapshot of all entries to the caller's list; items already in that list are
        /// kept.
        /// </summary>
        internal void GetEntries(IList<Entry> entries)
        {
            using (_syncObject.EnterScope())
            {
                foreach (var entry in this.entries)
                {
                    entries.Add(entry);
                }
            }
        }

        /// <summary>
        /// Returns the entries received since the last call and then empties that list, so each
        /// entry is returned only once.
        /// </summary>
        internal IList<Entry> PopEntries()
        {
            IList<Entry> newItems = new List<Entry>();

            using (_syncObject.EnterScope())
            {
                foreach (Entry entry in this.newEntries)
                {
                    newItems.Add(entry);
                }

                this.newEntries.Clear();
            }

            return newItems;
        }

        /// <summary>
        /// Feedback action.
        /// </summary>
        private void Feedback()
        {
            if (this.feedback != null)
            {
                this.feedback.Invoke(this);
            }
        }

        /// <summary>
        /// Add an entry sent by a node.
        /// </summary>
        private void AddEntry(Entry entry)
        {
            // entries keeps every reply for GetResult and GetEntries, while newEntries is drained
            // by PopEntries.
            this.entries.Add(entry);
            this.newEntries.Add(entry);
        }
    }
}
