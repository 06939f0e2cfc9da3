using System;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// Min/max relation between two parameters: the value of Less stays at or below the value of Greater
/// (built from Parameter.MaxParameterRef in DatabaseAll.FixRelations).
/// </summary>
[Serializable]
public class ParameterRelation
{
	public string? Less { get; set; }
	public string? Greater { get; set; }
}
