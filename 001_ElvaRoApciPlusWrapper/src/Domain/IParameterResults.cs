using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Result of the <see cref="ParameterContext"/> Read and Write operations.
	/// </summary>
	public interface IParameterResults
	{
		/// <summary>
		/// Parameters extracted from the vehicle.
		/// </summary>
		IReadOnlyList<IParameter> Parameters { get; }

		/// <summary>
		/// The <see cref="IParameterContext"/> used.
		/// </summary>
		IParameterContext ParameterContext { get; }

		/// <summary>
		/// List of encountered errors.
		/// </summary>
		IReadOnlyList<ParameterException> Errors { get; }
	}
}
