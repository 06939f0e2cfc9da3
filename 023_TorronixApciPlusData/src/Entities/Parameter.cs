using System;
using System.Text.Json.Serialization;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// A parameter of the diagnostic specification, keyed by ParameterCode in DatabaseMetadata.ParameterDict.
/// </summary>
[Serializable]
public class Parameter
{
	public string ParameterCode { get; set; } = null!;
	public PolicyFlags PolicyFlags { get; set; }
	public PresentationFlags PresentationFlags { get; set; }
	public string Audiences { get; set; } = null!;
	public string DataDefinition { get; set; } = null!;
	public uint CaptionId { get; set; }
	public uint DescriptionId { get; set; }
	public string DefaultCaption { get; set; } = null!;
	public string DefaultDescription { get; set; } = null!;
	public bool Controllable { get; set; }
	public bool ResetToDefaultSupport { get; set; }
	public AccessModeType AccessMode { get; set; }
	public List<string> DiagnosticObjectGroupIds { get; set; } = [];
	public string MinParameterRef { get; set; } = null!;
	public string MaxParameterRef { get; set; } = null!;
	public string SovdCategory { get; set; } = null!;
	public bool LocksAvailable { get; set; }

	/// <summary>
	/// Held while the data definitions of the parameters are changed (split out before a save).
	/// </summary>
	public static readonly Lock DataDefinitionLock = new();

	/// <summary>
	/// Set on the parameters that a patch brought in (DatabaseMetadata.Merge).
	/// </summary>
	[JsonIgnore]
	public bool IncludedInPatch { get; set; }

	/// <summary>
	/// The context whose database holds the parameter (set by DatabaseAll.RefreshStuff).
	/// </summary>
	[JsonIgnore]
	internal TEACoreContext? TEACoreContext { get; set; }

	[JsonIgnore]
	public string DefaultCaptionValue => DefaultCaption;

	[JsonIgnore]
	public string DefaultDescriptionValue => DefaultDescription;
}
