/*
 * Serializable row that attaches a FlagDescription to the key triple MainSoftwarePartNumberFk,
 * DiagnosticObjectIdFk and FailureTypeByte.
 */
using System;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class DTCImplementationInfoFlag()
{
	public int MainSoftwarePartNumberFk { get; set; }
	public string DiagnosticObjectIdFk { get; set; } = null!;
	public byte FailureTypeByte { get; set; }
	public string FlagDescription { get; set; } = null!;
}
