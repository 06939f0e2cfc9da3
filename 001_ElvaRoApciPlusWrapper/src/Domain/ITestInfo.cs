using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// TEA2Plus Test informationsructure.
	/// </summary>
	public interface ITestInfo
	{
		/// <summary>
		/// Raw test information bytes.
		/// </summary>
		byte[] Buffer { get; }
	}
}
