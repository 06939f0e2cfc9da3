using System;
using System.Diagnostics.CodeAnalysis;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.GenericRp1210
{
	/// <summary>
	/// The adapter settings for Generic RP1210.
	/// </summary>
	[SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "To not break backward compatability.")]
	public class GenericRp1210BAdapterSettings : Rp1210BAdapterSettings
	{
		/// <summary>
		/// The adapter settings for Generic RP1210.
		/// </summary>
		/// <param name="busSpeed">
		/// The speed of the bus.
		/// </param>
		public GenericRp1210BAdapterSettings(UInt32 busSpeed) : base(busSpeed) { }

		/// <summary>
		/// The adapter settings for Generic RP1210.
		/// </summary>
		/// <param name="busSpeed">
		/// The speed of the bus.
		/// </param>
		/// <param name="txBufSize">
		/// The size of the transmit buffer.
		/// </param>
		/// <param name="rxBufSize">
		/// The size of the receive buffer.
		/// </param>
		public GenericRp1210BAdapterSettings(UInt32 busSpeed, int txBufSize, int rxBufSize) : base(busSpeed, txBufSize, rxBufSize) { }

		/// <summary>
		/// The adapter settings for Generic RP1210.
		/// </summary>
		/// <param name="busSpeed">
		/// The speed of the bus.
		/// </param>
		/// <param name="setAllFiltersToPass">
		/// If true, set all messages to pass.
		/// </param>
		public GenericRp1210BAdapterSettings(UInt32 busSpeed, bool setAllFiltersToPass) : base(busSpeed, setAllFiltersToPass) { }

		/// <summary>
		/// The adapter settings for Generic RP1210.
		/// </summary>
		/// <param name="busSpeed">
		/// The speed of the bus.
		/// </param>
		/// <param name="setAllFiltersToPass">
		/// If true, set all messages to pass.
		/// </param>
		/// <param name="inclusiveFiltering">
		/// If true, set libraries to use inclusive pattern matching filters.
		/// </param>
		/// <param name="echoOn">
		/// If true, turn echo echoing on for all sent messages.
		/// </param>
		public GenericRp1210BAdapterSettings(UInt32 busSpeed, bool setAllFiltersToPass, bool inclusiveFiltering, bool echoOn)
			: base(busSpeed, setAllFiltersToPass, inclusiveFiltering, echoOn)
		{ }

		/// <summary>
		/// The adapter settings for Generic RP1210.
		/// </summary>
		/// <param name="busSpeed">
		/// The speed of the bus.
		/// </param>
		/// <param name="setAllFiltersToPass">
		/// If true, set all messages to pass.
		/// </param>
		/// <param name="inclusiveFiltering">
		/// If true, set libraries to use inclusive pattern matching filters.
		/// </param>
		/// <param name="echoOn">
		/// If true, turn echo echoing on for all sent messages.
		/// </param>
		/// <param name="txBufSize">
		/// The transmit buffer size.
		/// </param>
		/// <param name="rxBufSize">
		/// The receive buffer size.
		/// </param>
		public GenericRp1210BAdapterSettings(
			UInt32 busSpeed,
			bool setAllFiltersToPass,
			bool inclusiveFiltering,
			bool echoOn,
			int txBufSize,
			int rxBufSize) : base(busSpeed, setAllFiltersToPass, inclusiveFiltering, echoOn, txBufSize, rxBufSize) { }

		/// <summary>
		/// The adapter settings for Generic RP1210.
		/// </summary>
		/// <param name="other">
		/// The adapter setting to clone from.
		/// </param>
		public GenericRp1210BAdapterSettings(Rp1210BAdapterSettings other) : base(other) { }

		/// <inheritdoc/>
		public override IAdapterSettings Clone()
		{
			// Builds a new object through the copying constructor, so the clone is again a
			// GenericRp1210BAdapterSettings and reports this class's Name rather than a base-class
			// one.
			return new GenericRp1210BAdapterSettings(this);
		}

		/// <inheritdoc/>
		public override string Name => "Generic RP1210B Adapter settings";
	}
}
