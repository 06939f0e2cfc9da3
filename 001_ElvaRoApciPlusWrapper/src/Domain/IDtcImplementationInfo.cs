/*
 * Text describing how a DTC is implemented: failure event, root causes, symptoms, inhibition
 * criteria, monitor conditions and detection time, vehicle modes, erase procedure, corrective
 * action and connector information.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IDtcImplementationInfo
    {
        bool IsEmpty { get; }

        string FailureEvent { get; }

        /// <summary>
        /// PossibleRootCause is a single string, while PossibleRootCauses is a list of IRootCause;
        /// both are exposed side by side.
        /// </summary>
        string PossibleRootCause { get; }

        IReadOnlyList<IRootCause> PossibleRootCauses { get; }

        IReadOnlyList<ISymptom> ObservableSymptoms { get; }

        string InhibitionCriteria { get; }

        string InhibitedByTheFollowingDtcs { get; }

        string DtcMonitorTestConditions { get; }

        string DtcMonitorDetectionTime { get; }

        string FunctionalBehaviorDescription { get; }

        VehicleModeFlag VehicleModeSpecificDtc { get; }

        string ProcedureToEraseConfirmedDtc { get; }

        string ProposedManufacturingCorrectiveAction { get; }

        string ConnectorInformation { get; }
    }
}
