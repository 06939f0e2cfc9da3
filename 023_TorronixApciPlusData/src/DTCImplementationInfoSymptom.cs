/*
 * Serializable row with the same key triple as the other DTCImplementationInfo records, linked
 * here to one integer SymptomId.
 */
using System;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class DTCImplementationInfoSymptom()
{
	public int MainSoftwarePartNumberFk { get; set; }
	public string DiagnosticObjectIdFk { get; set; } = null!;
	public byte FailureTypeByte { get; set; }
	public int SymptomId { get; set; }
}
