/*
 * TEA2PLUS parameter carrying its ID, policy, audience and presentation flags, capability booleans
 * and diagnostic object groups.
 */
using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// TEA2PLUS parameter
	/// </summary>
	public interface ITea2PlusParameter : IParameterEx
	{
		ITea2PlusParameterId Id { get; }
		PolicyFlags PolicyFlags { get; }
		bool IsControllable { get; }
		bool IsResetToDefaultSupported { get; }
		bool IsComplex { get; }
		AudienceFlags Audiences { get; }
		/// <summary>
		/// PresentationFlags bits tell, per tool mode, whether the parameter is visible or
		/// editable.
		/// </summary>
		PresentationFlags PresentationFlags { get; }
		IReadOnlyList<IDiagnosticObjectGroup> DiagnosticObjectGroups { get; }
	}
}
