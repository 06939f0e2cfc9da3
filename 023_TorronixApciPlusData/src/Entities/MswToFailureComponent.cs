using System;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// Rows are keyed by main software part number and NodeFamily. Dtcs starts as an empty list.
/// </summary>
[Serializable]
public class MswToFailureComponent
{
	public int MainSoftwarePartNumberFk { get; set; }
	public ushort NodeFamily { get; set; }
	public string? DiagnosticObjectIdFk { get; set; }
	public ushort FailureComponentIdentifier { get; set; }
	public MainSoftware? MainSoftware { get; set; }
	public FailureComponent? FailureComponent { get; set; }
	public List<FcToDtc> Dtcs { get; set; } = [];
}
