namespace Torronix.ApciPlus.Communication.Iso15031.ApplicationLayer
{
    /// <summary>
    /// The ISO 15031-5 (OBD) services of one application layer, each built on first use.
    /// </summary>
    public interface IIso15031
    {
        /// <summary>
        /// Reading a property can create its service on first access; callers need not keep their
        /// own reference to it.
        /// </summary>
        IRequestCurrentPowertrainDiagnosticData RequestCurrentPowertrainDiagnosticData { get; }

        IRequestPowertrainFreezeFrameData RequestPowertrainFreezeFrameData { get; }

        IRequestEmissionRelatedDiagnosticTroubleCodes RequestEmissionRelatedDiagnosticTroubleCodes { get; }

        IClearResetEmissionRelatedDiagnosticInformation ClearResetEmissionRelatedDiagnosticInformation { get; }

        IRequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems RequestOnBoardMonitoringTestResultsForSpecificMonitoredSystems { get; }

        IRequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle RequestEmissionRelatedDiagnosticTroubleCodesDetectedDuringCurrentOrLastCompletedDrivingCycle { get; }

        IRequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus RequestEmissionRelatedDiagnosticTroubleCodesWithPermanentStatus { get; }

        IRequestVehicleInformation RequestVehicleInformation { get; }
    }
}
