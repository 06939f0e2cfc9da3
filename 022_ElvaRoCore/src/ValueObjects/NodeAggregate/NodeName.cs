/*
 * ISO 15765 node id made of Family, Type and Position, written and parsed as dotted text such as
 * "18.1.0". Empty is 0.0.0, and the static checks compare against it by value equality.
 */
using System.Diagnostics.CodeAnalysis;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public class NodeName : ValueObjectBase<
	NodeName, INodeName, IIso15765NodeId, INodeId>, INodeName
{
	public static readonly NodeName Empty = new NodeName
	{
		Family = 0,
		Type = 0,
		Position = 0
	};

	public ushort Family { get; set; }
	public ushort Type { get; set; }
	public ushort Position { get; set; }

	public override string ToString() => $"{Family}.{Type}.{Position}";

	public static bool IsEmpty([NotNullWhen(false)] INodeName nodeName) => Empty.Equals(nodeName);

	public static bool IsNullOrEmpty([NotNullWhen(false)] INodeName nodeName) =>
		nodeName is null || IsEmpty(nodeName);

	/// <summary>
	/// Never returns null. Blank text, anything other than exactly three parts, or any part that is
	/// not a ushort yields Empty. So "18.1" and "70000.1.0" give Empty, while "18.1.0" gives 18, 1,
	/// 0.
	/// </summary>
	public static implicit operator NodeName(string nodeNameString)
	{
		if (string.IsNullOrWhiteSpace(nodeNameString))
		{
			return Empty;
		}

		var parts = nodeNameString.Split('.');

		if (parts.Length != 3 ||
		    !ushort.TryParse(parts[0], out ushort family) ||
		    !ushort.TryParse(parts[1], out ushort type) ||
		    !ushort.TryParse(parts[2], out ushort position))
		{
			return Empty;
		}

		return new NodeName
		{
			Family = family,
			Type = type,
			Position = position
		};
	}
}
