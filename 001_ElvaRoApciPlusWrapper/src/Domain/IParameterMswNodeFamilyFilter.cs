using System;
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Parameter MainSoftware / NodeFamily search filter.
	/// </summary>
	public interface IParameterMswNodeFamilyFilter : ITea2PlusParameterFilter
	{
		/// <summary>
		/// List of MSWs and NodeFamilies.
		/// </summary>
		IReadOnlyList<Tuple<string, ushort>> MswsAndFamilies { get; }
	}
}
