using System;
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// TEA2 ECU identification.
	/// </summary>
	public interface ITea2EcuIdentification
	{
		/// <summary>
		/// List of ECU components.
		/// </summary>
		IReadOnlyList<IComponent> Components { get; }
		/// <summary>
		/// Raw identification strings as read from the ECU.
		/// </summary>
		string SerialNumber { get; }
		/// <summary>
		/// Manufacturer string.
		/// </summary>
		string Make { get; }
		/// <summary>
		/// Unparsed hardware and software information.
		/// </summary>
		string RawHwInfo { get; }
		string RawSwInfo { get; }

		/// <summary>
		/// List of exceptions thrown upon the retrieval.
		/// </summary>
		IReadOnlyList<Exception> Exceptions { get; }
		/// <summary>
		/// Time the identification was taken.
		/// </summary>
		DateTime Date { get; }
	}
}
