using System;
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Retrieves OVT by MSW and NodeFamily information.
	/// </summary>
	public interface ITestMswNodeFamilyFilter : ITestFilter
	{
		/// <summary>
		/// List of MSWs and NodeFamilies.
		/// </summary>
		IReadOnlyList<Tuple<string, ushort>> MswsAndFamilies { get; }
	}
}
