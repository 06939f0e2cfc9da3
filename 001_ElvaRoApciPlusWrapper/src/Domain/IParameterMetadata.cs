using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Parameter metadata.
	/// </summary>
	/// <remarks>
	/// Typically accessed via a <see cref="Tea2PlusParameter"/>.
	/// </remarks>
	public interface IParameterMetadata
	{
		/// <summary>
		/// Access policy.
		/// </summary>
		IParameterPolicy Policy { get; }

		/// <summary>
		/// Presentation.
		/// </summary>
		IParameterPresentation Presentation { get; }

		/// <summary>
		/// Data representation.
		/// </summary>
		IParameterDefinition Definition { get; }

		/// <summary>
		/// Diagnostic object groups.
		/// </summary>
		IReadOnlyList<IDiagnosticObjectGroup> DiagnosticObjectGroups { get; }
	}
}
