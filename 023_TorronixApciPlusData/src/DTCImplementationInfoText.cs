/*
 * Serializable row keyed like the other DTCImplementationInfo records. It carries a field
 * identifier description plus a caption id and its default caption text.
 */
using System;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class DTCImplementationInfoText()
{
	public int MainSoftwarePartNumberFk { get; set; }
	public string DiagnosticObjectIdFk { get; set; } = null!;
	public byte FailureTypeByte { get; set; }
	public string FieldIdentifierDescription { get; set; } = null!;
	public uint CaptionId { get; set; }
	public string DefaultCaption { get; set; } = null!;
}
