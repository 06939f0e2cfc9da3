using Torronix.ApciPlus.Architecture.Commands.NodeRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;

/// <summary>
/// Id filter for nodes
/// </summary>
public class NodeIdFilter : INodeIdFilter
{
	/// <summary>
	/// Constructor without parameters to be able to serialize. The default value is an empty list
	/// </summary>
	public NodeIdFilter() 
	{
		Nodes = new List<Tea2PlusNodeId>();
    }

	/// <summary>
	/// Constructor that sets the nodes to search for based on a list of node ids.
	/// </summary>
	/// <param name="nodes">List of node ids</param>
	public NodeIdFilter(IList<Tea2PlusNodeId> nodes)
	{
		// The given list is kept as is, not copied, so later changes by the caller show through.
		Nodes = nodes;
	}

	/// <summary>
	/// Nodes to search for.
	/// </summary>
	public IList<Tea2PlusNodeId> Nodes { get; set; }

	IList<INodeId> INodeIdFilter.Nodes
	{
		// Returns a new list each call, so adding to it does not change Nodes.
		get { return Nodes.Cast<INodeId>().ToList(); }
		set
		{
			// All ids must be Tea2PlusNodeId or nothing is assigned and the call throws; an empty
			// list is accepted.
			if (value.All(n => n is Tea2PlusNodeId)) { Nodes = value.Cast<Tea2PlusNodeId>().ToList(); }
			else { throw new ArgumentException($"Node ids need to be of type {typeof(Tea2PlusNodeId)}"); }
		}
	}

	object System.ICloneable.Clone()
    {
        return Clone();
    }

    /// <summary>
    /// Copy the filter.
    /// </summary>
    /// <returns> Clone of filter. </returns>
    public NodeIdFilter Clone()
    {
        // Each id is cloned so the copy is independent of this filter.
        return new NodeIdFilter(Nodes.Select(x => x.Clone()).ToList());
    }

    /// <summary>
    /// Gets the string representation.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Ids are shown as hex strings joined by commas.
        FormattedArray<string> sNodes = new FormattedArray<string>("{0}", ",", Nodes.Select(n => n.ToHexString()).ToArray());
        return $"{GetType().Name}({sNodes})";
    }
}
