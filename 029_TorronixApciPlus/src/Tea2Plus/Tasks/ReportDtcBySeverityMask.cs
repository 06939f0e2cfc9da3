/*
 * Requests the DTCs that match a severity mask and a status mask from a node and turns each
 * reported record into a towing fault. The constructor builds the request once through
 * CreateParameters and hands it to the ReportDtcTask base. HandleConfirm then reads the severity
 * records from the confirm and adds the faults under the FaultsSync scope before calling Feedback.
 */
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class ReportDtcBySeverityMask : ReportDtcTask
{

    internal ReportDtcBySeverityMask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, ushort ae, DtcSeverity severityMask, DtcStatusByte statusMask, int priority)
        : base(appLayer, CreateParameters(sa, ta, taType, ae, severityMask, statusMask), priority)
    {
    }

    protected override bool HandleConfirm(BaseConfirmParams parameters)
    {
        DTCBySeverityMaskRecordConfirmParams confirmParams = (parameters as DTCBySeverityMaskRecordConfirmParams)!;
        Check.CastNotNull.Require(log, confirmParams, nameof(DTCBySeverityMaskRecordConfirmParams), nameof(parameters));
        // The responder id comes from the address extension of the confirm, and the receiver id
        // comes from its source address.
        Tea2PlusNodeId aiREsponder = new Tea2PlusNodeId(confirmParams.AddressInfo.AE);
        Tea2PlusNodeId aiReceiver = new Tea2PlusNodeId(confirmParams.AddressInfo.SA);

        DTCandSeverity[]? record = confirmParams.DTCAndSeverityRecord;
        // A null record adds no faults and skips Feedback, yet the confirm still returns true.
        if (record != null)
        {
            // The scope covers the whole loop and the Feedback call, so every fault from this
            // confirm is added before Feedback runs, and it is released when the if block ends.
            using var _ = FaultsSync.EnterScope();
            foreach (var item in record)
            {
                var fault = new Tea2PlusFaultForTowing(aiREsponder, item.DTC, item.statusOfDTC, (byte)item.DTCSeverity, item.DTCFunctionalUnit, aiReceiver);
                AddFault(fault);
            }
            Feedback();
        }
        return true;
    }

    private static RequestDTCBySeverityMaskRecord CreateParameters(ushort sa, ushort ta, TAType taType, ushort? ae, DtcSeverity severityMask, DtcStatusByte statusMask)
    {
        return new RequestDTCBySeverityMaskRecord()
        {
            AddressInfo = ae.HasValue ? new AI(sa, ta, taType, ae.Value) : new AI(sa, ta, taType),
            DTCStatusMask = statusMask,
            DTCSeverityMask = severityMask
        };
    }

    private static readonly BothLogs log = new(new DoubleLog(typeof(ReportDtcBySeverityMask)));
}
