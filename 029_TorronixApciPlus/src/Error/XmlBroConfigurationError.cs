using System;
using Torronix.ApciPlus.Tea2Plus.Results;

namespace Torronix.ApciPlus.Error
{
	/// <summary>
	/// Throws an exception if vehicle mode is not known.
	/// </summary>
	internal class VehicleModeException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="VehicleModeException"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="nokResults">
		///     Vehicle mode not ok results.
		/// </param>
		internal VehicleModeException(VehicleModeResults nokResults)
			: base(CreateMessage())
		{
			// Holds the results that led to the failure, for callers that need the details.
			NokResults = nokResults;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VehicleModeException"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="inner">
		///     Inner exception.
		/// </param>
		internal VehicleModeException(Exception inner)
			: base(CreateMessage(), inner)
		{
			// NokResults is null when the failure came from an inner exception, so callers must
			// check it before use.
			NokResults = null;
		}

		/// <summary>
		/// Gets the <see cref="VehicleModeResults"/>.
		/// </summary>
		public VehicleModeResults NokResults { get; private set; }

		/// <summary>
		/// Both constructors share one fixed message; the details live in NokResults or the inner
		/// exception.
		/// </summary>
		private static string CreateMessage()
		{
			return "Vehicle mode value not known.";
		}
	}

	/// <summary>
	/// Throws an exception if vehicle power state is not known.
	/// </summary>
	internal class VehiclePowerStateException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="VehiclePowerStateException"/> class using the specified parameters.
		/// </summary>
		/// 
		/// <param name="inner">
		///     Inner exception.
		/// </param>
		internal VehiclePowerStateException(Exception inner)
			: base(CreateMessage(), inner)
		{
		}

		/// <summary>
		/// There is no result property here, so the inner exception carries all the detail.
		/// </summary>
		private static string CreateMessage()
		{
			return "Vehicle power state value not known.";
		}
	}
}
