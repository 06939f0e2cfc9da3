/*
 * Holds static diagnosis data in plain in-memory objects. RootCause and Symptom are read-only
 * records set once by their constructors. DtcImplementationInfo exposes setters only to its own
 * assembly, so it is filled field by field after construction. Its IsEmpty property then tells
 * whether any field was ever given a value.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Torronix.ApciPlus.Architecture
{
    internal class RootCause : IRootCause
    {
        public RootCause(string component,
            string mission,
            string location,
            string cause)
        {
            Component = component;
            Mission = mission;
            Location = location;
            // The cause argument is exposed as Text, the same property name Symptom uses.
            Text = cause;
        }

        public string Component { get; }
        public string Mission { get; }
        public string Location { get; }
        public string Text { get; }
    }

    internal class Symptom : ISymptom
    {
        public Symptom(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    internal class DtcImplementationInfo : IDtcImplementationInfo
    {
        public DtcImplementationInfo()
        {
            // Both lists start empty, not null, because IsEmpty calls Any on them; code that
            // assigns these through the internal setters must keep them non-null.
            PossibleRootCauses = new List<IRootCause>();
            ObservableSymptoms = new List<ISymptom>();
        }

        /// <summary>
        /// True only when every string is null, the mode flag equals NO_MODE_FLAG_IS_SET and both
        /// sequences have no items; a string counts as set once it is non-null, whatever its
        /// content.
        /// </summary>
        public bool IsEmpty => FailureEvent is null
            && PossibleRootCause is null
            && InhibitionCriteria is null
            && InhibitedByTheFollowingDtcs is null
            && DtcMonitorTestConditions is null
            && DtcMonitorDetectionTime is null
            && FunctionalBehaviorDescription is null
            && VehicleModeSpecificDtc == VehicleModeFlag.NO_MODE_FLAG_IS_SET
            && ProcedureToEraseConfirmedDtc is null
            && ProposedManufacturingCorrectiveAction is null
            && ConnectorInformation is null
            && !PossibleRootCauses.Any()
            && !ObservableSymptoms.Any();

        public string FailureEvent { get; internal set; }
        public string PossibleRootCause { get; internal set; }
        public IEnumerable<IRootCause> PossibleRootCauses { get; internal set; }
        public IEnumerable<ISymptom> ObservableSymptoms { get; internal set; }
        public string InhibitionCriteria { get; internal set; }
        public string InhibitedByTheFollowingDtcs { get; internal set; }
        public string DtcMonitorTestConditions { get; internal set; }
        public string DtcMonitorDetectionTime { get; internal set; }
        public string FunctionalBehaviorDescription { get; internal set; }
        public VehicleModeFlag VehicleModeSpecificDtc { get; internal set; }
        public string ProcedureToEraseConfirmedDtc { get; internal set; }
        public string ProposedManufacturingCorrectiveAction { get; internal set; }
        public string ConnectorInformation { get; internal set; }
    }
}
