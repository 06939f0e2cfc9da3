using Torronix.ApciPlus.Architecture.Commands.NodeRequest;

// ReSharper disable once CheckNamespace
namespace Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;

/// <summary>
/// Properties of a node response, used to specify whether certain properties are requested or not when selecting nodes
/// </summary>
public class NodeRequestProperties : INodeRequestProperties
{
	/// <summary> 
	/// Constructor.
	/// </summary>
	public NodeRequestProperties() 
	{
		// By default every property is requested except captions and the build id.
		Flags = NodeProperties.AllExceptCaptionsAndBuildId;
	}

	/// <summary> 
	/// Constructor.
	/// </summary>
	/// <param name="flags"></param>
	public NodeRequestProperties(NodeProperties flags)
	{
		Flags = flags;
    }

	/// <summary> 
	/// Set of bits that indicates what data a node shall contain.
	/// The flags can be obtained from each node's flags and no params.
	/// </summary>
	public NodeProperties Flags { get; set; }

    /// <summary>
	/// Check a bit flag.
	/// </summary>
	/// <param name="parameterPropertyMask">Parameter property mask to check</param>
	/// <returns>True if bit flag is set</returns>
	public bool HasFlag(NodeProperties parameterPropertyMask)
	{
		// True when any bit of the mask is set; an empty mask always gives false.
		return (Flags & parameterPropertyMask) > 0;
	}

	/// <summary>
	/// Check if a number of bit flags are set. Other bit flags not tested may or may not be set. 
	/// </summary>
	/// <param name="parameterPropertyMask">Parameter property mask to check</param>
	/// <returns>True if bit flags are set. False if bit flags not specified is in property mask or if a bit flags aren't set</returns>
	public bool HasAllFlags(NodeProperties parameterPropertyMask)
	{
		// True only when every bit of the mask is set; an empty mask always gives true.
		return (Flags & parameterPropertyMask) == parameterPropertyMask;
	}
}
