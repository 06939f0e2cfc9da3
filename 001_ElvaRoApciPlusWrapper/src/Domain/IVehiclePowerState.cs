namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Vehicle power state.
	/// </summary>
	public interface IVehiclePowerState
	{
		/// <summary>
		/// State retrieval failed.
		/// </summary>
		bool HasError { get; }

		/// <summary>
		/// Value object.
		/// </summary>
		object Value { get; }

		/// <summary>
		/// Communication available.
		/// </summary>
		bool ReadyToCommunicate { get; }

		/// <summary>
		/// Node that is responding.
		/// </summary>
		INodeId RespondingNode { get; }
		bool HasValue { get; }
	}
}
