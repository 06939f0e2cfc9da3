/*
 * Reads the extended data record of one DTC from a node and keeps its status byte and data as an
 * ExtendedDataResult. The same userDefinedDtc flag picks the request type in CreateParameters and
 * the confirm type expected in HandleConfirm, so the two must stay in step. An optional predicate
 * lets chosen negative responses end the task quietly instead of going through the base handling.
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

internal class ReportDtcExtendedDataRecordByDtcNumber : ReadDtcInformationTask
{
    private readonly bool userDefinedDtc;
    /// <summary>
    /// Stays null until a positive confirm arrives, so GetResult returns null after a negative
    /// response.
    /// </summary>
    private ExtendedDataResult? result;

    public ReportDtcExtendedDataRecordByDtcNumber(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType,
        Dtc dtcMaskRecord, byte dtcExtendedDataRecordNumber, int priority, bool userDefinedDtc = false, Func<Iso14229NegativeResponseException, bool>? skipLoggingOfError = null)
        : base(appLayer, CreateParameters(sa, ta, taType, dtcMaskRecord, dtcExtendedDataRecordNumber, userDefinedDtc), priority)
    {
        SkipLoggingOfError = skipLoggingOfError;
        this.userDefinedDtc = userDefinedDtc;
    }

    internal static RequestExtendedDTC CreateParameters(ushort sa, ushort ta, TAType taType, Dtc dtcMaskRecord, byte dtcExtendedDataRecordNumber, bool userDefinedDtc)
    {
        RequestExtendedDTC parameters;
        if (!userDefinedDtc)
        {
            parameters = new RequestDTCExtendedDataRecordByDTCNumber();
        }
        else
        {
            parameters = new RequestUserDefDTCExtDataRecordByDTCNumber();
        }
        parameters.AddressInfo = new AI(sa, ta, taType);
        parameters.DTCMaskRecord = dtcMaskRecord;
        parameters.DTCExtendedDataRecordNumber = dtcExtendedDataRecordNumber;
        return parameters;
    }

    protected override bool HandleConfirm(BaseConfirmParams parameters)
    {
        ExtendedDataConfirmParams confirmParams;
        if (userDefinedDtc)
        {
            confirmParams = (parameters as UserDefMemoryDTCExtDataRecordByDTCNumberConfirmParams)!;
            Check.CastNotNull.Require(log, confirmParams, nameof(UserDefMemoryDTCExtDataRecordByDTCNumberConfirmParams), nameof(parameters));
        }
        else
        {
            confirmParams = (parameters as DTCExtendedDataRecordByDTCNumberConfirmParams)!;
            Check.CastNotNull.Require(log, confirmParams, nameof(DTCExtendedDataRecordByDTCNumberConfirmParams), nameof(parameters));
        }
        // ExtendedData holds the array from the confirm parameters itself, not a copy.
        result = new()
        {
            DtcStatus = confirmParams.statusOfDTC,
            ExtendedData = confirmParams.ExtendedData,
        };
        return true;
    }

    protected override bool HandleNegativeConfirm(NegativeConfirmParams parameters, Iso14229NegativeResponseException exception)
    {
        // When the predicate accepts the error, the task is concluded with it and false is
        // returned without calling the base handler; otherwise the base handler decides.
        if (SkipLoggingOfError != null && SkipLoggingOfError(exception))
        {
            log.privateLog.State("Ignoring RequestOutOfRange. This is caused by fix and is perfectly normal.");
            Conclude(exception);
            return false;
        }
        return base.HandleNegativeConfirm(parameters, exception);
    }

    /// <summary>
    /// Reads the mask back from the request built by CreateParameters, which is a
    /// RequestExtendedDTC in both branches.
    /// </summary>
    public Dtc DtcMaskRecord => ((RequestExtendedDTC)requestParameters).DTCMaskRecord!;

    /// <summary>
    /// When this is null, every negative response goes to the base handler.
    /// </summary>
    public Func<Iso14229NegativeResponseException, bool>? SkipLoggingOfError { get; private set; }

    public ExtendedDataResult? GetResult()
    {
        return result;
    }

    private static readonly BothLogs log = new(new DoubleLog(typeof(ReportDtcExtendedDataRecordByDtcNumber)));
}
