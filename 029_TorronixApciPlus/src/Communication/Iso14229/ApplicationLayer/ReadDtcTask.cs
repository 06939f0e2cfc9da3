/*
 * Runs a ReadDTCInformation request and keeps the raw confirm parameters it receives.
 * HandleConfirm stores the parameters without checking their type and returns true.
 * ReportDtcByStatusMask reads ConfirmParameters after the driver finishes and casts it to the
 * confirm type it expects.
 */
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Tea2Plus.Tasks;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    internal class ReadDtcTask : ReadDtcInformationTask
    {
        internal ReadDtcTask(IDiagnosticServices appLayer, Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation.RequestParams parameters, int priority)
            :base( appLayer, parameters, priority)
        {
        }

        protected override bool HandleConfirm(BaseConfirmParams parameters)
        {
            this.ConfirmParameters = parameters;
            return true;
        }

        public BaseConfirmParams ConfirmParameters { get; private set; }
    }
}
