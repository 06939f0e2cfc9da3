/*
 * Declares UDS calls for one ECU that take plain values (identifiers, control actions, status
 * masks, key bytes) in place of the request parameter objects and Confirm events of IIso14229, and
 * hand back byte arrays or confirm parameters.
 */
using Torronix.ApciPlus.Architecture.Commands;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// Blocking ISO 14229 client for one server (ECU): each call sends a request and waits for its answer.
    /// </summary>
    public interface IIso14229Server
    {
        void ClearDiagnosticInformation(Dtc groupOfDtc);

        void DiagnosticSessionControl(SessionType sessionType);

        void EcuReset(ECUResetSubfunction subfunction);

        byte[] InputOutputControlByIdentifier(ushort identifier, ControlAction controlAction, byte[] data);

        byte[] ReadDataByIdentifier(ushort identifier);

        ReadDTCInformation.DTCByStatusMaskConfirmParams ReportDtcByStatusMask(DtcStatusByte statusMask);

        byte[] RoutineControl(ushort identifier, RoutineControlType routineControlType, byte[] data);

        byte[] SecurityAccessRequestSeed(byte securityLevel);

        /// <summary>
        /// Under ISO 14229 SecurityAccess, the key is derived from the seed that
        /// SecurityAccessRequestSeed returned for the same level, so that call comes first.
        /// </summary>
        void SecurityAccessSendKey(byte securityLevel, byte[] key);

        void WriteDataByIdentifier(ushort identifier, byte[] data);
    }
}
