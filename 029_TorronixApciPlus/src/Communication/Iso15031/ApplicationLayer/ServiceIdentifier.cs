/*
 * Lists the service identifier bytes for ISO 15031 emissions-related diagnostics. It holds both
 * the request codes and their response codes.
 */
namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer
{
    public enum ServiceIdentifier
    {
        RequestCurrentPowertrainDiagnosticData = 0x01,
        RequestPowertrainFreezeFrameData = 0x02,
        RequestEmissionRelatedDiagnosticTroubleCodes = 0x03,
        ClearResetEmissionRelatedDiagnosticInformation = 0x04,
        RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems = 0x06,
        RequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle = 0x07,
        RequestVehicleInformation = 0x09,
        RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus = 0x0a,

        /// <summary>
        /// Each response code is its request code plus 0x40. For example, RequestVehicleInformation
        /// 0x09 + 0x40 = 0x49. Subtracting 0x40 maps a response back to its request.
        /// </summary>
        RequestCurrentPowertrainDiagnosticDataResponse = 0x41,
        RequestPowertrainFreezeFrameDataResponse = 0x42,
        RequestEmissionRelatedDiagnosticTroubleCodesResponse = 0x43,
        ClearResetEmissionRelatedDiagnosticInformationResponse = 0x44,
        RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystemsResponse = 0x46,
        RequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycleResponse = 0x47,
        RequestVehicleInformationResponse = 0x49,
        RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatusResponse = 0x4a,
    }
}
