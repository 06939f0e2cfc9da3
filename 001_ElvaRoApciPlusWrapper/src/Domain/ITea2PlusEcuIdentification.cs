using System;
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Tea2Plus ECU identification.
	/// </summary>
	public interface ITea2PlusEcuIdentification
	{
		/// <summary>
		/// Hardware component information.
		/// </summary>
		IHardwareComponents HardwareComponents { get; }

		/// <summary>
		/// Software information.
		/// </summary>
		IApplicationComponents SoftwareComponents { get; }

		/// <summary>
		/// Data information.
		/// </summary>
		IApplicationComponents DataComponents { get; }

		/// <summary>
		/// Build information.
		/// </summary>
		IBuildComponents BuildComponents { get; }

		/// <summary>
		/// Chassis identifier.
		/// </summary>
		IChassisIdentification ChassisId { get; }

		/// <summary>
		/// Vehicle Identification Number.
		/// </summary>
		IVehicleIdentificationNumber Vin { get; }

		/// <summary>
		/// List of exceptions thrown upon retrieval failure.
		/// </summary>
		IReadOnlyList<Exception> Exceptions { get; }
		/// <summary>
		/// Descriptive node name. Read only when NodeName is among the requested properties, so it
		/// may be empty otherwise. Exceptions collects failures for any property whose retrieval
		/// did not succeed, so check that list before trusting other fields.
		/// </summary>
		INodeName NodeName { get; }
	}
}
