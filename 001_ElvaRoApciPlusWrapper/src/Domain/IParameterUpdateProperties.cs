namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Parameter Update properties.
	/// </summary>
	public interface IParameterUpdateProperties
	{
		/// <summary>
		/// Programming result level
		/// </summary>
		ParameterUpdateResultLevel ResultLevel { get; }

		/// <summary>
		/// Abort programming (typically reset, login, programming, reset) 
		/// on the current node if any error of unhandled negative response.
		/// </summary>
		bool AbortOnNodeError { get; }

		/// <summary>
		/// Abort all remaining programming steps on an ECU on the first problem.
		/// </summary>
		bool AbortNodeOnFirstFailure { get; }
	}
}
