/*
 * Describes how a diagnostic trouble code is implemented: its failure event, root causes,
 * symptoms, inhibition, monitor conditions and detection time, vehicle modes, and erase and
 * corrective texts. IsEmpty marks a blank record.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture;

public interface IDtcImplementationInfo
{
	bool IsEmpty { get; }

	string FailureEvent { get; }
	string? PossibleRootCause { get; }
	IEnumerable<IRootCause> PossibleRootCauses { get; }
	IEnumerable<ISymptom> ObservableSymptoms { get; }
	string? InhibitionCriteria { get; }
	string? InhibitedByTheFollowingDtcs { get; }
	string? DtcMonitorTestConditions { get; }
	string? DtcMonitorDetectionTime { get; }
	string? FunctionalBehaviorDescription { get; }
	VehicleModeFlag VehicleModeSpecificDtc { get; }
	string? ProcedureToEraseConfirmedDtc { get; }
	string? ProposedManufacturingCorrectiveAction { get; }
	string? ConnectorInformation { get; }
}

/// <summary>
/// Looks the info up either by MSW, an optional failureComponentDoid and an ftb byte, or by node
/// and fault; both lookups may return null.
/// </summary>
public interface IDtcImplementationInfoSource
{
	IDtcImplementationInfo? GetDtcImplementationInfo(string msw, string? failureComponentDoid, byte ftb);
	IDtcImplementationInfo? GetDtcImplementationInfo(INode node, IFault fault);
}
