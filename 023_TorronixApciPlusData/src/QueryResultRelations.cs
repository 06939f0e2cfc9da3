namespace Torronix.ApciPlus.Data;

/// <summary>
/// One relation row of a parameter; Less and Greater are null for a parameter without relations.
/// </summary>
internal class QueryResultRelations
{
	public string ParameterCode { get; set; } = null!;
	public string? Less { get; set; }
	public string? Greater { get; set; }
}
