using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Retrieves parameters on Ppid information.
	/// </summary>
	public interface IPpidFilter : ITea2ParameterFilter
	{
		/// <summary>
		/// List of PPIDs.
		/// </summary>
		IReadOnlyList<short> Ppids { get; }

		/// <summary>
		/// List of <see cref="IMidMswDst1Tuple"/>structs.
		/// </summary>
		IReadOnlyList<IMidMswDst1Tuple> Msws { get; }
	}
}
