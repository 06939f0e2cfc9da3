/*
 * Record keyed like the other DTCImplementationInfo classes, linking one failure to component,
 * mission, location and cause ids.
 */
using System;

namespace Torronix.ApciPlus.Data;

// DTC meta data
[Serializable]
public class DTCImplementationInfoRootCause()
{
	public int MainSoftwarePartNumberFk { get; set; }
	public string DiagnosticObjectIdFk { get; set; } = null!;
	public byte FailureTypeByte { get; set; }
	public int ComponentId { get; set; }
	public int MissionId { get; set; }
	public int LocationId { get; set; }
	public int CauseId { get; set; }
}
