using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Parameter policy search filter.
	/// </summary>
	public interface IParameterPolicyFilter : ITea2PlusParameterFilter
	{
		/// <summary>
		/// List of parameter policies.
		/// </summary>
		IReadOnlyList<IParameterPolicy> Policies { get; }
	}
}
