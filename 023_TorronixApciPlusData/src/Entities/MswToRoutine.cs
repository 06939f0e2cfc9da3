using System;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// AccessLevel is a non-null byte here, while MswToParameter keeps its access levels nullable.
/// </summary>
[Serializable]
public class MswToRoutine
{
	public int MainSoftwarePartNumberFk { get; set; }
	public ushort NodeFamily { get; set; }
	public string DiagnosticObjectIdFk { get; set; } = null!;
	public ushort RoutineIdentifier { get; set; }
	public byte AccessLevel { get; set; }
	public Routine? Routine { get; set; }
	public MainSoftware? MainSoftware { get; set; }
	public string AuthorizedUsageGroups { get; set; } = null!;
}
