using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Retrieves OVT by test code.
	/// </summary>
	public interface ITestCodeFilter : ITestFilter
	{
		/// <summary>
		/// List of OVT codes.
		/// </summary>
		IReadOnlyList<string> OvtCodes { get; }
	}
}
