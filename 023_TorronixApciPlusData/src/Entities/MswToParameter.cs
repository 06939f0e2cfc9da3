using System;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// Ties one parameter code to one main software part number and node family.
/// </summary>
[Serializable]
public class MswToParameter
{
	public int MainSoftwarePartNumberFk { get; set; }
	public ushort NodeFamily { get; set; }
	public string ParameterCodeFk { get; set; } = null!;
	/// <summary>
	/// Where MainSoftwareJsonContext serializes ParameterAccessType, it writes the member name, not
	/// the number.
	/// </summary>
	public ParameterAccessType RequestMethods { get; set; }
	public ParameterAccessType UpdateMethods { get; set; }
	/// <summary>
	/// The address fields and the data identifier fields are each nullable on their own. A row may
	/// carry either set, both or neither.
	/// </summary>
	public byte? AreaId { get; set; }
	public long? Address { get; set; }
	public byte? MemoryId { get; set; }
	public byte? AddressAccessLevel { get; set; }
	public ushort? DataIdentifier { get; set; }
	public bool? DidIsBigEndian { get; set; }
	public byte? DidAccessLevel { get; set; }
	public uint? DataSize { get; set; }
	public uint? DidDataSize { get; set; }
	public string DisplayCondition { get; set; } = null!;
	public Dictionary<string, List<string>> SupportedEnumValues { get; set; } = [];
	public List<NodeName> NodeTypesAndNodePositions { get; set; } = [];
	public Parameter? Parameter { get; set; }
	public MainSoftware? MainSoftware { get; set; }
	public string AuthorizedUsageGroups { get; set; } = null!;
	public NodeName? NodeName { get; set; }
}
