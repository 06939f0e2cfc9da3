/*
 * Wraps a diagnostic services plugin as a carrier. Two carriers are equal only when the other is
 * also this carrier type and the two plugins compare equal through Equals.
 */
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

namespace Torronix.ApciPlus.Iso14229Plugin
{
	public sealed class DiagnosticServicesPluginCarrier : ICarrier, IEquatable<ICarrier>
	{
		public IDiagnosticServices Plugin { get; private set; }
		public DiagnosticServicesPluginCarrier(IDiagnosticServices plugIn)
		{
			Plugin = plugIn;
		}

		public bool Equals(ICarrier? other)
		{
			return other is DiagnosticServicesPluginCarrier otherCarriers && Plugin.Equals(otherCarriers.Plugin);
		}
	}
}
