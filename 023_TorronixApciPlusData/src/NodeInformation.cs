namespace Torronix.ApciPlus.Data;

/// <summary>
/// A node type of a main software with its family: captions and the family and type values.
/// </summary>
public class NodeInformation
{
	public NodeInformation(string? typeCaption, string? familyCaption, ushort family, ushort type)
	{
		TypeCaption = typeCaption;
		FamilyCaption = familyCaption;
		Family = family;
		Type = type;
	}

	public string? TypeCaption { get; }
	public string? FamilyCaption { get; }
	public ushort Family { get; }
	public ushort Type { get; }
}
