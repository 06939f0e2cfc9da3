using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Update result.
	/// </summary>
	public interface IUpdateNode : INodeId
	{
		/// <summary>
		/// Results for all parameter programmed.
		/// </summary>
		IReadOnlyList<IParameter> Parameters { get; }

		/// <summary>
		/// Negative response errors if any.
		/// </summary>
		IReadOnlyList<ParameterException> Errors { get; }

		/// <summary>
		/// The number of ECU resets utilized.
		/// </summary>
		/// <remarks>
		/// Summarizes the number of logins, logouts, resets and reset polls.
		/// </remarks>
		int EcuResets { get; }
	}
}
