/*
 * Bundles ISO 15765 network-layer and application-layer settings into one object that can be
 * cloned and applied to a connection. The parameterless constructor takes each layer's Default.
 * The copy constructor builds both layers from the other object's Clone results. ApplySettings
 * applies the network layer before the application layer. The adapter protocol and the display
 * text both come from the network layer.
 */
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Communication.Iso15765
{
	public class Iso15765Settings : IIso15765Settings, IApplicationLayerable
	{
		/// <summary>
		/// Shared instance built from each layer's Default settings.
		/// </summary>
		public static Iso15765Settings Default { get; } = new();

        readonly BothLogs log = new(new DoubleLog("Iso15765Settings"));

		public Iso15765Settings()
		{
			NetworkLayerSettings = Iso15765NetworkLayerSettings.Default;
			ApplicationLayerSettings = Iso15765ApplicationLayerSettings.Default;
		}

		public Iso15765Settings(Iso15765NetworkLayerSettings networkLayerSettings, Iso15765ApplicationLayerSettings applicationLayerSettings)
		{
			Check.NotNull.Require(log, networkLayerSettings, nameof(networkLayerSettings));
			Check.NotNull.Require(log, applicationLayerSettings, nameof(applicationLayerSettings));

			NetworkLayerSettings = networkLayerSettings;
			ApplicationLayerSettings = applicationLayerSettings;
		}

		public Iso15765Settings(Iso15765Settings other)
		{
			Check.NotNull.Require(log, other, nameof(other));

			NetworkLayerSettings = other.NetworkLayerSettings.Clone();
			// The application layer's Clone returns object, hence the cast back to the concrete
			// type.
			ApplicationLayerSettings = (Iso15765ApplicationLayerSettings)other.ApplicationLayerSettings.Clone();
		}

		public object Clone()
		{
			return new Iso15765Settings(this);
		}

		public string Name => "ISO 15765 (settings)";

		public virtual void ApplySettings(IConnection connection)
		{
			NetworkLayerSettings.ApplySettings(connection);
			ApplicationLayerSettings.ApplySettings(connection);
		}

		public IProtocol AdapterProtocol => NetworkLayerSettings.AdapterProtocol;

		public Iso15765NetworkLayerSettings NetworkLayerSettings { get; }

		/// <summary>
		/// Explicit implementation exposes the same application settings through
		/// IApplicationTimeable.
		/// </summary>
		IApplicationTimeable IApplicationLayerable.ApplicationLayerSettings => ApplicationLayerSettings;
		public Iso15765ApplicationLayerSettings ApplicationLayerSettings { get; }

		public override string ToString()
		{
			// The ?? keeps the result non-null even when no network settings are present.
			return NetworkLayerSettings?.ToString() ?? "";
		}
	}
}
