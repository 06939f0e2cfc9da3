/*
 * Sends one ReadDTCInformation snapshot-record request for a DTC and record number, and stores the
 * status byte and snapshot bytes from the positive confirm. The requestUserDefinedDtc flag selects
 * both the request variant built in CreateParameters and the confirm type cast in HandleConfirm.
 * An optional predicate can turn chosen negative responses into a quiet conclusion;
 * ReportDtcSnapshotRecordByDtcNumber uses it to pass over RequestOutOfRange.
 */
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class ReportDtcSnapshotRecordByDtcNumberOriginal : ReadDtcInformationTask
{
    private readonly bool requestUserDefinedDtc;
    /// <summary>
    /// Null until a positive confirm arrives; a negative response leaves it null.
    /// </summary>
    private SnapshotResult? result;

    public ReportDtcSnapshotRecordByDtcNumberOriginal(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, Dtc dtcMaskRecord,
        byte dtcSnapshotRecordNumber, bool requestUserDefinedDtc, int priority, Func<Iso14229NegativeResponseException, bool>? skipLoggingOfError = null)
        : base(appLayer, CreateParameters(sa, ta, taType, dtcMaskRecord, dtcSnapshotRecordNumber, requestUserDefinedDtc), priority)
    {
        DtcSnapshotRecordNumber = dtcSnapshotRecordNumber;
        SkipLoggingOfError = skipLoggingOfError;
        this.requestUserDefinedDtc = requestUserDefinedDtc;
    }

    internal static RequestDTCSnapshotRecordByDTCNumber CreateParameters(ushort sa, ushort ta, TAType taType, Dtc dtcMaskRecord,
        byte dtcSnapshotRecordNumber, bool requestUserDefinedDtc)
    {
        RequestDTCSnapshotRecordByDTCNumber parameters;
        if (!requestUserDefinedDtc)
        {
            parameters = new RequestDTCSnapshotRecordByDTCNumber();
        }
        else
        {
            // The user-defined variant also selects the user-defined memory; the address, mask and
            // record number below are set the same way for both variants.
            parameters = new RequestUserDefMemoryDTCSnapshotRecordByDTCNumber()
            {
                MemorySelection = RequestUserDefMemoryDTCSnapshotRecordByDTCNumber.Memory.UserDefMemory,
            };
        }
        parameters.AddressInfo = new AI(sa, ta, taType);
        parameters.DTCMaskRecord = dtcMaskRecord;
        parameters.DTCSnapshotRecordNumber = dtcSnapshotRecordNumber;
        return parameters;
    }

    protected override bool HandleConfirm(BaseConfirmParams parameters)
    {
        DTCSnapshotRecordByDTCNumberConfirmParams confirmParams;
        if (requestUserDefinedDtc)
        {
            confirmParams = (parameters as UserDefMemoryDTCSnapshotRecordByDTCNumberConfirmParams)!;
            Check.CastNotNull.Require(log, confirmParams,
                nameof(UserDefMemoryDTCSnapshotRecordByDTCNumberConfirmParams), nameof(parameters));
        }
        else
        {
            confirmParams = (parameters as DTCSnapshotRecordByDTCNumberConfirmParams)!;
            Check.CastNotNull.Require(log, confirmParams, nameof(DTCSnapshotRecordByDTCNumberConfirmParams), nameof(parameters));
        }
        // SnapshotData holds the confirm's array itself rather than a copy, and the wrapper's
        // joining code reads it from here.
        result = new()
        {
            DtcStatus = confirmParams.statusOfDTC,
            SnapshotData = confirmParams.SnapshotData,
        };
        return true;
    }

    protected override bool HandleNegativeConfirm(NegativeConfirmParams parameters, Iso14229NegativeResponseException exception)
    {
        // An accepted error concludes the task with the exception and returns false, skipping the
        // base handler; the logged text is the same whatever the predicate matched.
        if (SkipLoggingOfError != null && SkipLoggingOfError(exception))
        {
            log.privateLog.State("Ignoring RequestOutOfRange. This is caused by fix and is perfectly normal.");
            Conclude(exception);
            return false;
        }
        return base.HandleNegativeConfirm(parameters, exception);
    }

    /// <summary>
    /// Holds the record number exactly as requested; this task never expands 0xFF itself.
    /// </summary>
    public byte DtcSnapshotRecordNumber { get; private set; }
    /// <summary>
    /// Read back from the request object, which is a RequestDTCSnapshotRecordByDTCNumber in both
    /// branches of CreateParameters.
    /// </summary>
    public Dtc DtcMaskRecord => ((RequestDTCSnapshotRecordByDTCNumber)requestParameters).DTCMaskRecord!;
    public Func<Iso14229NegativeResponseException, bool>? SkipLoggingOfError { get; private set; }

    public SnapshotResult? GetResult()
    {
        return result;
    }

    private static readonly BothLogs log = new(new DoubleLog(typeof(ReportDtcSnapshotRecordByDtcNumberOriginal)));
}
