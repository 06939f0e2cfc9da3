/*
 * Sends a clear-diagnostic-information request for one DTC group and collects a per-node result
 * from each response. For functional requests, negative responses are recorded as result entries
 * instead of going to the base handling. An out-of-range reply counts as success unless all DTCs
 * were requested. Results are cleared at the start of each request, and PopProgress reports
 * progress only when it changed since the last pop.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Utilities;
using ClearDiagnosticInformation = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ClearDiagnosticInformation;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class ClearDiagnosticInformationTask : ServiceTask
    {
        private const byte RequestOutOfRangeNrc = 0x31;

        private Dtc groupOfDtc;
        private readonly List<FaultClearingResult> results = new List<FaultClearingResult>();
        /// <summary>
        /// Last value returned by PopProgress; it starts at 0, so a first progress of 0 is not
        /// reported.
        /// </summary>
        private Progress reportedProgress = new Progress(0);

        internal ClearDiagnosticInformationTask(IDiagnosticServices appLayer,
            ushort sa,
            ushort ta,
            TAType taType,
            Dtc groupOfDtc,
            int priority)
            : base(appLayer, appLayer.ClearDiagnosticInformation, sa, ta, taType, priority)
        {
            this.groupOfDtc = groupOfDtc;

            if (taType == TAType.Functional)
            {
                // Functional requests use time-based progress over P2Client times 1000, for
                // example 50000 for a P2Client of 50; physical requests use a binary tracker.
                ProgressTracker =
                    new TimeProgressTracker((ulong)appLayer.GetTiming().P2Client * 1000);
            }
            else
            {
                ProgressTracker = new BinaryProgressTracker();
            }
        }

        public IEnumerable<FaultClearingResult> Results => results;

        protected override bool HandleConfirm(BaseConfirmParams parameters)
        {
            // Each positive response adds an entry without an exception for the node given by the
            // response's source address.
            var faultClearingResult =
                new FaultClearingResult(new Tea2PlusNodeId(parameters.AddressInfo.SA), null);
            this.results.Add(faultClearingResult);
            return true;
        }

        protected override bool HandleNegativeConfirm(NegativeConfirmParams parameters, Iso14229NegativeResponseException exception)
        {
            // For functional requests a negative response becomes a per-node entry and false is
            // returned; physical requests go to the base handling.
            if (TAType == TAType.Functional)
            {
                if (TreatErrorAsPositive(exception))
                    exception = null;
                var faultClearingResult =
                    new FaultClearingResult(new Tea2PlusNodeId(parameters.AddressInfo.SA), exception);
                this.results.Add(faultClearingResult);
                return false;
            }
            else
            {
                return base.HandleNegativeConfirm(parameters, exception);
            }
        }

        private bool TreatErrorAsPositive(Iso14229NegativeResponseException exception)
        {
            // For a specific group, a RequestOutOfRangeNrc answer is recorded as success; when
            // DtcFilter.AllDtcs was requested, it stays an error.
            return this.groupOfDtc != DtcFilter.AllDtcs && exception.Nrc == RequestOutOfRangeNrc;
        }

        protected override void ExecuteRequest()
        {
            // Entries from an earlier run are dropped, so the results match only the current
            // request.
            results.Clear();

            var request = new ClearDiagnosticInformation.RequestParams()
            {
                AddressInfo = new AI(sa, ta, taType),
                GroupOfDTCHighByte = this.groupOfDtc.HighByte,
                GroupOfDTCMiddleByte = this.groupOfDtc.MiddleByte,
                GroupOfDTCLowByte = this.groupOfDtc.LowByte
            };
            AppLayer.ClearDiagnosticInformation.Request(request, BeforeSendingRequest);
        }

        public override Progress GetProgress()
        {
            return new Progress((int)GetProgressPercentage());
        }

        /// <summary>
        /// Returns null when progress equals the last popped value; for example, readings of 40, 40
        /// and 60 pop 40, then null, then 60.
        /// </summary>
        public Progress PopProgress()
        {
            var updatedProgress = GetProgress();
            if (updatedProgress.Equals(reportedProgress))
            {
                return null;
            }

            reportedProgress = updatedProgress;
            return updatedProgress;
        }
    }
}
