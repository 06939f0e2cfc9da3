namespace Torronix.ApciPlus.Data;

/// <summary>
/// A diagnostic object group that a parameter belongs to, with its caption texts.
/// </summary>
internal class QueryResultObjectGroups
{
	public string ParameterCode { get; set; } = null!;
	public DiagnosticObjectGroup Dog { get; set; } = null!;
	public string CaptionTextDefault { get; set; } = null!;
	public string CaptionTextWanted { get; set; } = null!;
}
