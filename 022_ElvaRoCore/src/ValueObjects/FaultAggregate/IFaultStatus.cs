namespace ElvaRo.Core.ValueObjects.FaultAggregate;

/// <summary>
/// Represents the status of a fault with boolean properties for active/inactive states.
/// </summary>
public interface IFaultStatus : IEquatable<IFaultStatus>
{
	/// <summary>
	/// Gets a value indicating whether the fault is currently active.
	/// </summary>
	public bool IsActive { get; }

	/// <summary>
	/// Gets a value indicating whether the fault is inactive (was active but currently not).
	/// </summary>
	public bool IsInactive { get; }

	/// <summary>
	/// Gets a value indicating whether the fault status is undefined (not explicitly marked as active or inactive).
	/// This state is considered inactive.
	/// </summary>
	public bool IsUndefined { get; }
}
