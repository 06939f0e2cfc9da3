using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Result of the <see cref="ParameterContext.WriteAsync"/> operation.
	/// </summary>
	public interface IParameterUpdateResults
	{
		/// <summary>
		/// Nodes that were subject for programming with <see cref="ParameterContext.WriteAsync"/>
		/// </summary>
		IReadOnlyList<IUpdateNode> UpdateNodes { get; }

		/// <summary>
		/// List of negative response errors.
		/// </summary>
		IReadOnlyList<ParameterException> Errors { get; }
	}
}
