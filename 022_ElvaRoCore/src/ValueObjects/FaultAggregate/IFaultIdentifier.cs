using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ValueObjects.FaultAggregate;

/// <summary>
/// Represents the base interface for fault identifiers across different protocols.
/// </summary>
public interface IFaultIdentifier : IEquatable<IFaultIdentifier>
{
	/// <summary>
	/// Gets the protocol used for this fault identifier.
	/// </summary>
	public ProtocolType Protocol { get; }
}
