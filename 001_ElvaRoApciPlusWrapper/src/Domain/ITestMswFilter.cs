using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Retrieves OVT by MSW.
	/// </summary>
	public interface ITestMswFilter : ITestFilter
	{
		/// <summary>
		/// List of MSWs.
		/// </summary>
		IReadOnlyList<string> MainSoftwares { get; }
	}
}
