/*
 * Builds a read-DTC-by-status-mask request for one node and passes it to ReportDtcTask, choosing
 * the user-defined-memory variant when asked. The two constructors differ only in address width
 * and an optional feedback callback.
 */
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class ReportDtcByStatusMask : ReportDtcTask
{
    internal ReportDtcByStatusMask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, DtcStatusByte statusMask,
        bool requestUserDefinedDtc, int priority)
        : base(appLayer, CreateParameters(sa, ta, taType, statusMask, requestUserDefinedDtc), priority)
    {
    }

    /// <summary>
    /// The byte addresses widen to ushort for CreateParameters, and the feedback callback is handed
    /// to the base task.
    /// </summary>
    internal ReportDtcByStatusMask(IDiagnosticServices appLayer, byte sa, byte ta, TAType taType, DtcStatusByte statusMask,
        bool requestUserDefinedDtc, Action<ITask> feedback, int priority)
        : base(appLayer, CreateParameters(sa, ta, taType, statusMask, requestUserDefinedDtc), feedback, priority)
    {
    }

    private static RequestByStatusMask CreateParameters(ushort sa, ushort ta, TAType taType, DtcStatusByte statusMask, bool requestUserDefinedDtc)
    {
        RequestByStatusMask parameters;
        // requestUserDefinedDtc only picks the request subclass; the address and status mask are
        // set the same way on both.
        if (!requestUserDefinedDtc)
        {
            parameters = new RequestDTCByStatusMask();
        }
        else
        {
            parameters = new RequestUserDefMemoryDTCByStatusMask();
        }
        parameters.AddressInfo = new AI(sa, ta, taType);
        parameters.DTCStatusMask = statusMask;
        return parameters;
    }
}
