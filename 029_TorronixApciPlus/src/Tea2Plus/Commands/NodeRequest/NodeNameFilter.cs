using Torronix.ApciPlus.Architecture.Commands.NodeRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;

/// <summary>
/// Name filter for nodes
/// </summary>
public class NodeNameFilter : INodeRequestFilter
{
	/// <summary>
	/// Constructor without parameters to be able to serialize. The default value is an empty list
	/// </summary>
	public NodeNameFilter() 
	{
		NodeNames = new List<NodeName>();
	}

	/// <summary>
	/// Constructor that sets the nodes to search for based on a list of node names.
	/// </summary>
	/// <param name="nodeNames">List of node names</param>
	public NodeNameFilter(IList<NodeName> nodeNames)
	{
		// The given list is kept by reference, not copied.
		NodeNames = nodeNames;
	}

	/// <summary>
	/// Nodes to search for.
	/// </summary>
	public IList<NodeName> NodeNames { get; set; }

	object System.ICloneable.Clone()
    {
        return Clone();
    }

    /// <summary>
    /// Copy the filter.
    /// </summary>
    /// <returns> Clone of filter. </returns>
    public NodeNameFilter Clone()
    {
        // Each node name is cloned; the copy holds a new list.
        return new NodeNameFilter(NodeNames.Select(x => x.Clone()).ToList());
    }

    /// <summary>
    /// Gets the string representation.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Node names are joined by commas; an empty list prints "NodeNameFilter()".
        FormattedArray<string> sNodes = new FormattedArray<string>("{0}", ",", NodeNames.Select(n => n.ToString()).ToArray());
        return $"{GetType().Name}({sNodes})";
    }
}
