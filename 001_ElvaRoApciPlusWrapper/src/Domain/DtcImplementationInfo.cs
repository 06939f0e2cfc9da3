/*
 * Plain record of descriptive text about a Dtc: failure event, root causes, symptoms, inhibition,
 * monitor conditions, erase procedure and connector notes. IsEmpty is its own settable flag, not
 * computed from the other fields. PossibleRootCause holds text, while PossibleRootCauses holds
 * structured entries.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class DtcImplementationInfo : IDtcImplementationInfo
    {
        public bool IsEmpty { get; set; }
        public string FailureEvent { get; set; }
        public string PossibleRootCause { get; set; }
        public IReadOnlyList<IRootCause> PossibleRootCauses { get; set; }
        public IReadOnlyList<ISymptom> ObservableSymptoms { get; set; }
        public string InhibitionCriteria { get; set; }
        public string InhibitedByTheFollowingDtcs { get; set; }
        public string DtcMonitorTestConditions { get; set; }
        public string DtcMonitorDetectionTime { get; set; }
        public string FunctionalBehaviorDescription { get; set; }
        public VehicleModeFlag VehicleModeSpecificDtc { get; set; }
        public string ProcedureToEraseConfirmedDtc { get; set; }
        public string ProposedManufacturingCorrectiveAction { get; set; }
        public string ConnectorInformation { get; set; }
    }
}
