/*
 * Asks a node which snapshot records it holds and groups the returned record numbers by DTC.
 * HandleConfirm appends into a dictionary that lives as long as the task, and GetResult hands out
 * that same dictionary.
 */
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class ReportDtcSnapshotIdentification : ReadDtcInformationTask
{
    public ReportDtcSnapshotIdentification(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, int priority)
        : base(appLayer, CreateParameters(sa, ta, taType), priority)
    {
    }

    internal static RequestDTCSnapshotIdentification CreateParameters(ushort sa, ushort ta, TAType taType)
    {
        return new RequestDTCSnapshotIdentification() { AddressInfo = new AI(sa, ta, taType) };
    }

    protected override bool HandleConfirm(BaseConfirmParams parameters)
    {
        DTCSnapshotIdentificationConfirmParams confirmParams = (parameters as DTCSnapshotIdentificationConfirmParams)!;
        Check.CastNotNull.Require(log, confirmParams, nameof(DTCSnapshotIdentificationConfirmParams), nameof(parameters));
        foreach (var dtcAndSnapshotRecordNumber in confirmParams.DtcAndSnapshotRecordNumbers)
        {
            // A DTC seen for the first time gets a new list and repeats append to it, so a DTC
            // reported with records 1 and then 2 maps to [1, 2] in response order.
            if (!result.TryGetValue(dtcAndSnapshotRecordNumber.DTC, out IList<byte>? list))
            {
                list = new List<byte>();
                result.Add(dtcAndSnapshotRecordNumber.DTC, list);
            }
            list.Add(dtcAndSnapshotRecordNumber.DTCSnapshotRecordNumber);
        }
        return true;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy; it stays empty until a confirm is handled.
    /// </summary>
    public IDictionary<Dtc, IList<byte>> GetResult()
    {
        return result;
    }

    private Dictionary<Dtc, IList<byte>> result = new Dictionary<Dtc, IList<byte>>();
    private static readonly BothLogs log = new(new DoubleLog(typeof(ReportDtcSnapshotIdentification)));
}
